/*
 * Builds a hollow transition from a round end to a rectangular end in a family document. An outer
 * circle of the set diameter on the base plane and an outer rectangle of the set width and length
 * on a parallel plane through the top point are blended as a solid. The same shapes, shrunk by the
 * face thickness, are blended as a void, and the two blends are combined so the void hollows the
 * solid. Both planes use the inherited normal, and the circle is centred on the inherited base
 * point. Exceptions are caught and added to the inherited error fields.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Linq;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
namespace Welvidor.RevitCommonUtils
{
    public class QMDCir_Rect_Reduction : QMDBase
    {
        private double m_diameter1, m_length, m_width, m_height, m_angle;
        private XYZ m_topPoint, m_startDir;
        public double Diameter1 { set { m_diameter1 = value; } }
        public double Length { set { m_length = value; } }
        public double Width { set { m_width = value; } }
        public double Height { set { m_height = value; } }
        public double Angle { set { m_angle = value; } }
        public XYZ TopPoint { set { m_topPoint = value; } }
        public XYZ StartDir { set { m_startDir = value; } }
        public void Cir_Rect_Reduction(Autodesk.Revit.ApplicationServices.Application m_revitApp, Document m_familyDocument)
        {
            XYZ pt1, pt2, cpt, op1, op2, op3, op4, ptr, ptc, ptb, pte, ordir1, ordir2, pta1, ptas, ptas1, ptb0, ptb11, ptb1, c0;
            Arc outerArc1, outerArc2, outerArc3, outerArc4, innerArc1, innerArc2, innerArc3, innerArc4;
            Line outerLine1, outerLine2, outerLine3, outerLine4, innerLine1, innerLine2, innerLine3, innerLine4;
            Plane basePlane = null, topPlane = null;
            SketchPlane skplane = null, topSkplane = null;
            CurveArray bp1 = null, bp0 = null;
            Unit unit = null;
            XYZ cpoint = null;
            Autodesk.Revit.Creation.FamilyItemFactory creation = null;
            try
            {
                creation = m_familyDocument.FamilyCreate;
                basePlane = m_revitApp.Create.NewPlane(m_normal, m_basePoint);
                topPlane = m_revitApp.Create.NewPlane(m_normal, m_topPoint);
                skplane = SketchPlane.Create(m_familyDocument, basePlane);
                topSkplane = SketchPlane.Create(m_familyDocument, topPlane);
                bp0 = new CurveArray();
                bp1 = new CurveArray();
                unit = new Unit();

                // ddd is the converted value of 1 mm. Length, height and face thickness are kept
                // at least 2 mm and the diameter at least 1 mm, and these clamps overwrite the
                // fields.
                double ddd = unit.mmTofeet(1);
                if (m_length < 2 * ddd)
                    m_length = 2 * ddd;
                if (m_height < 2 * ddd)
                    m_height = 2 * ddd;
                if (m_faceThickness < 2 * ddd)
                    m_faceThickness = 2 * ddd;
                if (m_diameter1 < ddd)
                    m_diameter1 = ddd;

                // c0 is the in-plane direction at right angles to m_startDir, and the two form the
                // local axes of both profiles. Only c0 is normalized, so the shapes are true to
                // size only when m_startDir is a unit vector perpendicular to m_normal.
                c0 = m_normal.CrossProduct(m_startDir);
                c0 = c0.Normalize();

                // d is the radius divided by √2, the offset along each axis of a point at 45° on
                // the circle; for a diameter of 2, d ≈ 0.707.
                double d = (m_diameter1 / 2) / Math.Sqrt(2);

                // cpt, pt1, pt2 and cpoint walk round the square inscribed in the circle, at 45°,
                // 135°, 225° and 315° from m_startDir, each step moving 2d along one axis.
                cpt = c0.Multiply(d);
                cpt = cpt.Add(m_startDir.Multiply(d));

                pt1 = m_startDir.Multiply(2 * d);
                pt1 = pt1.Negate();
                pt1 = cpt.Add(pt1);

                pt2 = c0.Multiply(2 * d);
                pt2 = pt2.Negate();
                pt2 = pt1.Add(pt2);

                cpoint = m_startDir.Multiply(2 * d);
                cpoint = pt2.Add(cpoint);

                // op1 to op4 are the circle points at 90°, 180°, 270° and 0°, each halfway between
                // two corner points, giving each arc its middle point.
                op1 = c0.Multiply(m_diameter1 / 2);
                op2 = m_startDir.Multiply(-m_diameter1 / 2);
                op3 = c0.Multiply(-m_diameter1 / 2);
                op4 = m_startDir.Multiply(m_diameter1 / 2);


                // All offsets were built about the origin and are shifted onto the base point only
                // here, so the circle is centred on m_basePoint.
                cpt = cpt.Add(m_basePoint);
                pt1 = pt1.Add(m_basePoint);
                pt2 = pt2.Add(m_basePoint);
                cpoint = cpoint.Add(m_basePoint);
                op1 = op1.Add(m_basePoint);
                op2 = op2.Add(m_basePoint);
                op3 = op3.Add(m_basePoint);
                op4 = op4.Add(m_basePoint);

                // These are three-point arcs (start, end, point on arc) chained end to start, so
                // the four quarters form one closed loop, as a blend profile needs.
                outerArc1 = Autodesk.Revit.DB.Arc.Create(cpt, pt1, op1);
                outerArc2 = Autodesk.Revit.DB.Arc.Create(pt1, pt2, op2);
                outerArc3 = Autodesk.Revit.DB.Arc.Create(pt2, cpoint, op3);
                outerArc4 = Autodesk.Revit.DB.Arc.Create(cpoint, cpt, op4);
                bp0.Append(outerArc1);
                bp0.Append(outerArc2);
                bp0.Append(outerArc3);
                bp0.Append(outerArc4);

                // ordir1 is the rectangle corner at +width/2 along c0 and +length/2 along
                // m_startDir. The next three points step by -length, -width and +length, so the
                // loop goes round a rectangle centred on m_topPoint.
                ordir1 = c0.Multiply(m_width / 2);
                ordir1 = ordir1.Add(m_startDir.Multiply(m_length / 2));

                ordir2 = m_startDir.Multiply(m_length);
                ordir2 = ordir2.Negate();
                ordir2 = ordir1.Add(ordir2);

                pta1 = c0.Multiply(m_width);
                pta1 = pta1.Negate();
                pta1 = ordir2.Add(pta1);

                ptas = m_startDir.Multiply(m_length);
                ptas = pta1.Add(ptas);

                ordir1 = ordir1.Add(m_topPoint);
                ordir2 = ordir2.Add(m_topPoint);
                pta1 = pta1.Add(m_topPoint);
                ptas = ptas.Add(m_topPoint);

                outerLine1 = Autodesk.Revit.DB.Line.CreateBound(ordir1, ordir2);
                outerLine2 = Autodesk.Revit.DB.Line.CreateBound(ordir2, pta1);
                outerLine3 = Autodesk.Revit.DB.Line.CreateBound(pta1, ptas);
                outerLine4 = Autodesk.Revit.DB.Line.CreateBound(ptas, ordir1);
                bp1.Append(outerLine1);
                bp1.Append(outerLine2);
                bp1.Append(outerLine3);
                bp1.Append(outerLine4);

                // Both outer profiles are also drawn as model curves on their own sketch planes,
                // apart from the blend.
                creation.NewModelCurveArray(bp0, skplane);
                creation.NewModelCurveArray(bp1, topSkplane);

                // The solid blend takes the rectangle as its top profile and the circle as its
                // base profile, on the base sketch plane.
                Blend solidBlend = creation.NewBlend(true, bp1, bp0, skplane);

                // New arrays are made so the inner loops are not appended after the outer curves.
                bp0 = new CurveArray();
                bp1 = new CurveArray();
                double d2, d3;

                // The inner radius is the outer radius less the full face thickness, kept at least
                // 0.5 mm; a 100 mm diameter with 2 mm thickness gives 48 mm. The inner circle
                // repeats the outer construction with d3 = d2/√2.
                d2 = m_diameter1 / 2 - m_faceThickness;
                if (d2 < ddd/2)
                    d2 = ddd/2;
                d3 = d2 / Math.Sqrt(2);
                ptb = c0.Multiply(d3);
                ptb = ptb.Add(m_startDir.Multiply(d3));

                ptc = m_startDir.Multiply(2 * d3);
                ptc = ptc.Negate();
                ptc = ptb.Add(ptc);

                pte = c0.Multiply(2 * d3);
                pte = pte.Negate();
                pte = ptc.Add(pte);

                ptr = m_startDir.Multiply(2 * d3);
                ptr = pte.Add(ptr);

                ptas1 = c0.Multiply(d2);
                ptb0 = m_startDir.Multiply(-d2);
                ptb11 = c0.Multiply(-d2);
                ptb1 = m_startDir.Multiply(d2);

                ptb = ptb.Add(m_basePoint);
                ptc = ptc.Add(m_basePoint);
                pte = pte.Add(m_basePoint);
                ptr = ptr.Add(m_basePoint);
                ptas1 = ptas1.Add(m_basePoint);
                ptb0 = ptb0.Add(m_basePoint);
                ptb11 = ptb11.Add(m_basePoint);
                ptb1 = ptb1.Add(m_basePoint);

                innerArc1 = Autodesk.Revit.DB.Arc.Create(ptb, ptc, ptas1);
                innerArc2 = Autodesk.Revit.DB.Arc.Create(ptc, pte, ptb0);
                innerArc3 = Autodesk.Revit.DB.Arc.Create(pte, ptr, ptb11);
                innerArc4 = Autodesk.Revit.DB.Arc.Create(ptr, ptb, ptb1);
                bp0.Append(innerArc1);
                bp0.Append(innerArc2);
                bp0.Append(innerArc3);
                bp0.Append(innerArc4);

                // The inner rectangle measures width minus thickness by length minus thickness, so
                // each straight side moves in by only half the thickness; a width of 200 mm with 2
                // mm thickness gives an inner width of 198 mm.
                cpoint = c0.Multiply((m_width - m_faceThickness) / 2);
                cpoint = cpoint.Add(m_startDir.Multiply((m_length - m_faceThickness) / 2));

                ordir2 = m_startDir.Multiply(m_length - m_faceThickness);
                ordir2 = ordir2.Negate();
                ordir2 = cpoint.Add(ordir2);

                pta1 = c0.Multiply(m_width - m_faceThickness);
                pta1 = pta1.Negate();
                pta1 = ordir2.Add(pta1);

                ptas = m_startDir.Multiply(m_length - m_faceThickness);
                ptas = pta1.Add(ptas);

                cpoint = cpoint.Add(m_topPoint);
                ordir2 = ordir2.Add(m_topPoint);
                pta1 = pta1.Add(m_topPoint);
                ptas = ptas.Add(m_topPoint);

                innerLine1 = Autodesk.Revit.DB.Line.CreateBound(cpoint, ordir2);
                innerLine2 = Autodesk.Revit.DB.Line.CreateBound(ordir2, pta1);
                innerLine3 = Autodesk.Revit.DB.Line.CreateBound(pta1, ptas);
                innerLine4 = Autodesk.Revit.DB.Line.CreateBound(ptas, cpoint);
                bp1.Append(innerLine1);
                bp1.Append(innerLine2);
                bp1.Append(innerLine3);
                bp1.Append(innerLine4);

                creation.NewModelCurveArray(bp1, topSkplane);
                creation.NewModelCurveArray(bp0, skplane);

                // The void blend joins the inner loops, using the same profile order and sketch
                // plane as the solid.
                Blend voidBlend = creation.NewBlend(false, bp1, bp0, skplane);

                CombinableElementArray members = new CombinableElementArray();
                members.Append(solidBlend);
                members.Append(voidBlend);

                // Combining the solid and the void lets the void cut the solid, leaving a shell.
                m_familyDocument.CombineElements(members);
            }
            catch (Exception e1)
            {
                // Errors accumulate: the count rises, the flag is set, and the exception text is
                // appended with a line break.
                m_errCount++;
                geomErr = 1;
                m_errorInfo = (m_errorInfo + ("QMDCir_Rect_Reduction/Unexpected exceptions occur When Creating Cir_Rect_Reduction : " + e1.ToString() + "\r\n"));
            }
        }
    }
}
