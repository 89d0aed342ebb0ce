using Autodesk.Revit.DB;
namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The inputs shared by the builders, and what went wrong in their builds.
    /// </summary>
    public class QMDBase
    {
        protected XYZ m_normal, m_basePoint;
        protected double m_faceThickness;
        protected int m_errCount;
        protected string m_errorInfo;
        /// <summary>
        /// 1 once a build has failed.
        /// </summary>
        public int geomErr;
        public XYZ Normal { set { m_normal = value; } }
        public XYZ BasePoint { set { m_basePoint = value; } }
        public double FaceThickness { set { m_faceThickness = value; } }
        public int ErrCount { get { return m_errCount; } }
        public string ErrorInfo { get { return m_errorInfo; } }
    }
}
