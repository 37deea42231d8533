/*
 * Extends IParsedElement with a settable profile contour, corner points and a list of cuts.
 */
using MelviVik.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using MelviVik.GeometryAnalyzer.Models;
using MelviVik.GeometryAnalyzer.ValueObjects;
using System.Collections.Generic;

namespace MelviVik.GeometryAnalyzer.GeometryParsers.PartParsers
{
    public interface IParsedSheat : IParsedElement
    {
        ProfileByVectors ProfileContour { get; set; }

        BoundaryPointsByFrame CornerPoints { get; set; }

        /// <summary>
        /// Holds the same ICut type that the cut parsers return.
        /// </summary>
        List<CutParsing.CutTypes.ICut> Cuts { get; set; }
    }
}
