// A plain stand-in for Revit's API, which can't be had here: Revit is a CAD host program and no
// registry serves its API. It holds only the members that src/ calls, plus what the example and
// the tests read to list a family document. Lengths are in feet, angles in radians.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    /// <summary>Only here so that the namespace imported by src/ exists.</summary>
    public class UIApplication { }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public Plane NewPlane(XYZ normal, XYZ origin) => new Plane(normal, origin);
    }

    /// <summary>Creates family elements and adds them to its document.</summary>
    public class FamilyItemFactory
    {
        private readonly Document m_document;
        internal FamilyItemFactory(Document document) { m_document = document; }

        public Revolution NewRevolution(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, Line axis, double startAngle, double endAngle) =>
            m_document.Add(new Revolution(isSolid, profile, sketchPlane, axis, startAngle, endAngle));

        public Blend NewBlend(bool isSolid, CurveArray topProfile, CurveArray baseProfile, SketchPlane sketchPlane) =>
            m_document.Add(new Blend(isSolid, topProfile, baseProfile, sketchPlane));

        /// <summary>
        /// Revit's NewModelCurveArray returns the created curves as a ModelCurveArray; this stub
        /// returns nothing.
        /// </summary>
        public void NewModelCurveArray(CurveArray curves, SketchPlane sketchPlane)
        {
            foreach (Curve curve in curves)
                m_document.Add(new ModelCurve(curve, sketchPlane));
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public XYZ Add(XYZ v) => new XYZ(X + v.X, Y + v.Y, Z + v.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Negate() => Multiply(-1);
        public XYZ CrossProduct(XYZ v) => new XYZ(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public XYZ Normalize() => Multiply(1 / Math.Sqrt(X * X + Y * Y + Z * Z));
        public override string ToString() => FormattableString.Invariant($"({X:0.####}, {Y:0.####}, {Z:0.####})");
    }

    public class Plane
    {
        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        internal Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize();
            Origin = origin;
            XVec = (Math.Abs(Normal.Y) < 0.9 ? new XYZ(0, 1, 0) : new XYZ(0, 0, 1)).CrossProduct(Normal).Normalize();
            YVec = Normal.CrossProduct(XVec);
        }
        public override string ToString() => $"origin {Origin} normal {Normal}";
    }

    public abstract class Curve
    {
        private readonly XYZ[] m_points;
        protected Curve(params XYZ[] points) { m_points = points; }
        /// <summary>
        /// Revit accepts only 0 or 1 here and throws otherwise; in this stub, index 2 of an Arc
        /// gives its middle point.
        /// </summary>
        public XYZ GetEndPoint(int index) => m_points[index];
        public override string ToString() => GetType().Name + " " + string.Join(" ", m_points.Select(p => p.ToString()));
    }

    public class Line : Curve
    {
        private Line(XYZ end0, XYZ end1) : base(end0, end1) { }
        /// <summary>
        /// Revit throws when the two ends are too close for its tolerance; this stub makes any
        /// line, even one of zero length.
        /// </summary>
        public static Line CreateBound(XYZ end0, XYZ end1) => new Line(end0, end1);
    }

    /// <summary>An arc kept as its two ends and a point on it between them.</summary>
    public class Arc : Curve
    {
        public XYZ PointOnArc { get; }
        private Arc(XYZ end0, XYZ end1, XYZ pointOnArc) : base(end0, end1, pointOnArc) { PointOnArc = pointOnArc; }
        /// <summary>
        /// Revit throws for three points on one line; this stub makes the arc anyway.
        /// </summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc) => new Arc(end0, end1, pointOnArc);
        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle)
        {
            Func<double, XYZ> at = a => plane.Origin.Add(plane.XVec.Multiply(radius * Math.Cos(a)).Add(plane.YVec.Multiply(radius * Math.Sin(a))));
            return new Arc(at(startAngle), at(endAngle), at((startAngle + endAngle) / 2));
        }
    }

    public class CurveArray : List<Curve> { public void Append(Curve curve) => Add(curve); }
    public class CurveArrArray : List<CurveArray> { public void Append(CurveArray curves) => Add(curves); }
    public class CombinableElementArray : List<CombinableElement> { public void Append(CombinableElement element) => Add(element); }

    public class ElementId
    {
        public int Value { get; }
        internal ElementId(int value) { Value = value; }
        public override string ToString() => Value.ToString();
    }

    public abstract class Element
    {
        public ElementId Id { get; internal set; }
        public override string ToString() => $"{Id} {GetType().Name}";
    }

    /// <summary>A family document: keeps every element created in it, in order.</summary>
    public class Document
    {
        private readonly List<Element> m_elements = new List<Element>();
        public IReadOnlyList<Element> Elements => m_elements;
        public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => new Autodesk.Revit.Creation.FamilyItemFactory(this);
        public GeomCombination CombineElements(CombinableElementArray members) => Add(new GeomCombination(members));
        /// <summary>
        /// Revit refuses changes made outside an open transaction; this stub needs none, and it
        /// numbers ids from 1 in creation order rather than as Revit assigns them.
        /// </summary>
        internal T Add<T>(T element) where T : Element
        {
            m_elements.Add(element);
            element.Id = new ElementId(m_elements.Count);
            return element;
        }
    }

    public class SketchPlane : Element
    {
        public Plane Plane { get; }
        private SketchPlane(Plane plane) { Plane = plane; }
        public static SketchPlane Create(Document document, Plane plane) => document.Add(new SketchPlane(plane));
        public override string ToString() => $"{base.ToString()} {Plane}";
    }

    public class ModelCurve : Element
    {
        public Curve GeometryCurve { get; }
        public SketchPlane SketchPlane { get; }
        internal ModelCurve(Curve curve, SketchPlane sketchPlane) { GeometryCurve = curve; SketchPlane = sketchPlane; }
        public override string ToString() => $"{base.ToString()} on {SketchPlane.Id}: {GeometryCurve}";
    }

    public abstract class CombinableElement : Element
    {
        public bool IsSolid { get; }
        public SketchPlane SketchPlane { get; }
        protected CombinableElement(bool isSolid, SketchPlane sketchPlane) { IsSolid = isSolid; SketchPlane = sketchPlane; }
        protected static string List(IEnumerable<Curve> curves) => string.Join(", ", curves);
        public override string ToString() => $"{base.ToString()} {(IsSolid ? "solid" : "void")} on {SketchPlane.Id}";
    }

    public class Revolution : CombinableElement
    {
        public CurveArrArray Profile { get; }
        public Line Axis { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        internal Revolution(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, Line axis, double startAngle, double endAngle) : base(isSolid, sketchPlane)
        {
            Profile = profile; Axis = axis; StartAngle = startAngle; EndAngle = endAngle;
        }
        public override string ToString() =>
            FormattableString.Invariant($"{base.ToString()}, {StartAngle:0.####} to {EndAngle:0.####} about {Axis}; profile: {List(Profile.SelectMany(c => c))}");
    }

    public class Blend : CombinableElement
    {
        public CurveArray TopProfile { get; }
        public CurveArray BaseProfile { get; }
        internal Blend(bool isSolid, CurveArray topProfile, CurveArray baseProfile, SketchPlane sketchPlane) : base(isSolid, sketchPlane)
        {
            TopProfile = topProfile; BaseProfile = baseProfile;
        }
        public override string ToString() => $"{base.ToString()}; top: {List(TopProfile)}; base: {List(BaseProfile)}";
    }

    public class GeomCombination : Element
    {
        public IReadOnlyList<CombinableElement> Members { get; }
        internal GeomCombination(IReadOnlyList<CombinableElement> members) { Members = members; }
        public override string ToString() => $"{base.ToString()} of {string.Join(", ", Members.Select(m => m.Id))}";
    }
}
