using System;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

// The part of a plug-in's command that calls the library: it builds a sphere and a
// round-to-rectangular transition in a family document, then lists what the family holds.
class Program
{
    static void Main()
    {
        var app = new Autodesk.Revit.ApplicationServices.Application();
        var family = new Document();
        var unit = new Unit();
        var normal = new XYZ(0, 0, 1);

        var ball = new QMDBall { Normal = normal, BasePoint = new XYZ(), Radius = unit.mmTofeet(100) };
        ball.Ball(app, family);

        var transition = new QMDCir_Rect_Reduction
        {
            Normal = normal,
            BasePoint = new XYZ(),
            Diameter1 = unit.mmTofeet(200),
            Width = unit.mmTofeet(300),
            Length = unit.mmTofeet(150),
            FaceThickness = unit.mmTofeet(5),
            TopPoint = normal.Multiply(unit.mmTofeet(500)),
            StartDir = new XYZ(0, 1, 0),
        };
        transition.Cir_Rect_Reduction(app, family);

        foreach (Element element in family.Elements)
            Console.WriteLine(element);
        Console.WriteLine($"QMDBall: {ball.ErrCount} errors, geomErr {ball.geomErr} {ball.ErrorInfo}");
        Console.WriteLine($"QMDCir_Rect_Reduction: {transition.ErrCount} errors, geomErr {transition.geomErr} {transition.ErrorInfo}");
    }
}
