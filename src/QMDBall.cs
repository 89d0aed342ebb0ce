/*
 * Builds a solid sphere in a family document: a half-circle of the set radius, centred on the
 * inherited base point in the plane of the inherited normal, is closed by its chord and revolved
 * one full turn about that chord. Any failure is caught and recorded in the inherited error count,
 * flag and text instead of being thrown.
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
    public class QMDBall : QMDBase
    {
        private double m_radius;
        /// <summary>
        /// Write-only; Ball reads it and may raise it to the minimum radius, so the stored value
        /// can change during a call.
        /// </summary>
        public double Radius { set { m_radius = value; } }
        public void Ball(Autodesk.Revit.ApplicationServices.Application m_revitApp, Document m_familyDocument)
        {
            Plane basePlane = null;
            SketchPlane skplane = null;
            Unit unit = null;
            double radius1 = 0;
            Arc arc = null;
            CurveArrArray caa = null;
            CurveArray curveArray = null;
            XYZ point1 = null, point0 = null;
            Line line2 = null, line = null;
            Autodesk.Revit.Creation.FamilyItemFactory creation = null;
            try
            {
                creation = m_familyDocument.FamilyCreate;
                basePlane = m_revitApp.Create.NewPlane(m_normal, m_basePoint);
                skplane = SketchPlane.Create(m_familyDocument, basePlane);
                unit = new Unit();
                // The radius is never below the converted value of 15 mm; smaller settings are
                // overwritten.
                radius1 = unit.mmTofeet(15);
                if (m_radius < radius1)
                    m_radius = radius1;
                // The arc runs from -π/2 to π/2 about the plane origin, so its two ends are
                // opposite points and the chord between them passes through the centre.
                arc = Autodesk.Revit.DB.Arc.Create(basePlane, m_radius, -Math.PI / 2, Math.PI / 2);
                caa = new CurveArrArray();
                curveArray = new CurveArray();

                point1 = arc.GetEndPoint(0);
                point0 = arc.GetEndPoint(1);
                line2 = Autodesk.Revit.DB.Line.CreateBound(point1, point0);
                // Same endpoints as line2 but a separate curve, used as the revolve axis while
                // line2 closes the profile.
                line = Autodesk.Revit.DB.Line.CreateBound(point1, point0);

                curveArray.Append(arc);
                curveArray.Append(line2);

                caa.Append(curveArray);

                creation.NewRevolution(true, caa, skplane, line, 0, 2 * Math.PI);
            }
            catch (Exception e1)
            {
                m_errCount++;
                geomErr = 1;
                m_errorInfo = (m_errorInfo + "QMDBall/Unexpected exceptions occur When Creating Ball : " + e1.ToString() + "\r\n");
            }
        }
    }
}
