namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Length conversions. Revit's API measures lengths in feet.
    /// </summary>
    public class Unit
    {
        public double mmTofeet(double mm)
        {
            return mm / 304.8;
        }
    }
}
