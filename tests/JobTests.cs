using System;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Xunit;

public class JobTests
{
    static readonly Unit unit = new Unit();
    static readonly XYZ normal = new XYZ(0, 0, 1), basePoint = new XYZ(1, 2, 3), startDir = new XYZ(0, 1, 0);
    /// <summary>
    /// Top point (1, 2, 5): two feet from the base point along the normal.
    /// </summary>
    static readonly XYZ topPoint = basePoint.Add(normal.Multiply(2));
    /// <summary>
    /// These are instance fields, and xUnit makes a new class instance for every test, so each test
    /// starts with an empty document; the Single() lookups below rely on that.
    /// </summary>
    readonly Autodesk.Revit.ApplicationServices.Application app = new Autodesk.Revit.ApplicationServices.Application();
    readonly Document family = new Document();

    static double Dist(XYZ a, XYZ b) => Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2) + Math.Pow(a.Z - b.Z, 2));
    static void Near(double expected, double actual) => Assert.Equal(expected, actual, 9);

    QMDBall Ball(double radiusMm, XYZ ballNormal)
    {
        var ball = new QMDBall { Normal = ballNormal, BasePoint = basePoint, Radius = unit.mmTofeet(radiusMm) };
        ball.Ball(app, family);
        return ball;
    }

    QMDCir_Rect_Reduction Transition(double diameterMm, double widthMm, double lengthMm, double thicknessMm, XYZ dir)
    {
        var transition = new QMDCir_Rect_Reduction
        {
            Normal = normal, BasePoint = basePoint, StartDir = dir, TopPoint = topPoint,
            Diameter1 = unit.mmTofeet(diameterMm), Width = unit.mmTofeet(widthMm),
            Length = unit.mmTofeet(lengthMm), FaceThickness = unit.mmTofeet(thicknessMm),
        };
        transition.Cir_Rect_Reduction(app, family);
        return transition;
    }

    // Every end and middle point of the four arcs lies at radiusMm from the base point.
    static void AssertCircle(CurveArray profile, double radiusMm)
    {
        Assert.Equal(4, profile.Count);
        foreach (Arc arc in profile)
            foreach (XYZ p in new[] { arc.GetEndPoint(0), arc.GetEndPoint(1), arc.PointOnArc })
                Near(unit.mmTofeet(radiusMm), Dist(p, basePoint));
    }

    // The corners run (w/2, l/2), (w/2, -l/2), (-w/2, -l/2), (-w/2, l/2) along Normal x StartDir and StartDir.
    static void AssertRectangle(CurveArray profile, double widthMm, double lengthMm)
    {
        // With normal (0, 0, 1) and startDir (0, 1, 0) this is (-1, 0, 0), so width runs along -X
        // and length along +Y.
        XYZ c0 = normal.CrossProduct(startDir);
        double[,] signs = { { 1, 1 }, { 1, -1 }, { -1, -1 }, { -1, 1 } };
        for (int i = 0; i < 4; i++)
        {
            XYZ corner = topPoint.Add(c0.Multiply(signs[i, 0] * unit.mmTofeet(widthMm) / 2)).Add(startDir.Multiply(signs[i, 1] * unit.mmTofeet(lengthMm) / 2));
            Near(0, Dist(corner, profile[i].GetEndPoint(0)));
            // Edge i starts at corner i, and the edge before it ends there (edge 3 for i = 0),
            // which checks that the four curves close into one loop in this order.
            Near(0, Dist(corner, profile[(i + 3) % 4].GetEndPoint(1)));
        }
    }

    [Fact]
    public void BallRevolvesHalfDiscAFullTurn()
    {
        QMDBall ball = Ball(100, normal);
        Revolution revolution = family.Elements.OfType<Revolution>().Single();
        Assert.True(revolution.IsSolid);
        Assert.Equal(0, revolution.StartAngle);
        Assert.Equal(2 * Math.PI, revolution.EndAngle);
        // The profile is one loop of two curves, an arc and a second curve that closes it; both
        // must run from axis end 0 to axis end 1, so the profile's ends sit on the axis.
        Curve arc = revolution.Profile.Single()[0], chord = revolution.Profile.Single()[1];
        Assert.IsType<Arc>(arc);
        XYZ end0 = revolution.Axis.GetEndPoint(0), end1 = revolution.Axis.GetEndPoint(1);
        foreach (Curve c in new[] { arc, chord })
        {
            Near(0, Dist(end0, c.GetEndPoint(0)));
            Near(0, Dist(end1, c.GetEndPoint(1)));
        }
        Near(unit.mmTofeet(100), Dist(end0, basePoint));
        Near(unit.mmTofeet(100), Dist(end1, basePoint));
        // Axis ends that are each 100 mm from the base point and 200 mm apart make the axis a full
        // diameter through the centre.
        Near(unit.mmTofeet(200), Dist(end0, end1));
        Assert.Equal(0, ball.ErrCount);
    }

    [Fact]
    public void TransitionCombinesSolidBlendWithInnerVoid()
    {
        QMDCir_Rect_Reduction transition = Transition(200, 300, 150, 5, startDir);
        Blend solid = family.Elements.OfType<Blend>().Single(b => b.IsSolid);
        Blend hollow = family.Elements.OfType<Blend>().Single(b => !b.IsSolid);
        AssertRectangle(solid.TopProfile, 300, 150);
        AssertCircle(solid.BaseProfile, 100);
        // The void is inset by one face thickness: 300 × 150 becomes 295 × 145 and radius 100
        // becomes 95.
        AssertRectangle(hollow.TopProfile, 295, 145);
        AssertCircle(hollow.BaseProfile, 95);
        Assert.All(new[] { solid, hollow }, b => Near(0, Dist(basePoint, b.SketchPlane.Plane.Origin)));
        // Sixteen model curves are expected, as many as the four four-curve profiles above hold.
        Assert.Equal(16, family.Elements.OfType<ModelCurve>().Count());
        // Order matters: the combination must list the solid first and the void second.
        Assert.Equal(new CombinableElement[] { solid, hollow }, family.Elements.OfType<GeomCombination>().Single().Members);
        Assert.Equal(0, transition.ErrCount);
    }

    [Fact]
    public void SizesUnderTheMinimumsAreRaised()
    {
        Ball(10, normal);
        Revolution revolution = family.Elements.OfType<Revolution>().Single();
        // A 10 mm radius is expected to come out as 15 mm.
        Near(unit.mmTofeet(15), Dist(revolution.Axis.GetEndPoint(0), basePoint));

        Transition(0, 10, 0, 0, startDir);
        Blend[] blends = family.Elements.OfType<Blend>().ToArray();
        // Blends are taken in document order. Diameter 0, width 10, length 0 and thickness 0 are
        // expected to give a 0.5 mm circle radius and a 10 × 2 rectangle; the second blend keeps
        // the 0.5 mm circle, but its rectangle is 8 × 0.
        AssertCircle(blends[0].BaseProfile, 0.5);
        AssertRectangle(blends[0].TopProfile, 10, 2);
        AssertCircle(blends[1].BaseProfile, 0.5);
        AssertRectangle(blends[1].TopProfile, 8, 0);
    }

    [Fact]
    public void FailedBuildsAreCountedAndReported()
    {
        // A null normal for the ball and a null start direction for the transition are each
        // expected to fail the build once, set geomErr to 1 and start ErrorInfo with the class
        // name and a slash.
        QMDBall ball = Ball(100, null);
        QMDCir_Rect_Reduction transition = Transition(200, 300, 150, 5, null);
        foreach (QMDBase builder in new QMDBase[] { ball, transition })
        {
            Assert.Equal(1, builder.ErrCount);
            Assert.Equal(1, builder.geomErr);
        }
        Assert.StartsWith("QMDBall/", ball.ErrorInfo);
        Assert.StartsWith("QMDCir_Rect_Reduction/", transition.ErrorInfo);
        // Only two sketch planes are expected, so a failed build must leave nothing else in the
        // document.
        Assert.Equal(2, family.Elements.Count);
        Assert.All(family.Elements, e => Assert.IsType<SketchPlane>(e));
    }
}
