/*
 * Declares two contracts that turn a parsed element plus cut info into a list of cuts; the chained
 * one also carries a predicate, a next link and an inner parser.
 */
using System;
using System.Collections.Generic;
using MelviVik.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using MelviVik.GeometryAnalyzer.Models;
using MelviVik.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;

namespace MelviVik.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// Составной парсер резов
    /// </summary>
    public interface IChainedCutParser
    {
        Func<IParsedElement, CutInfo, bool> Predicate { get; set; }

        IChainedCutParser Next { get; set; }

        ICutParser CutParser { get; set; }

        /// <summary>
        /// Same signature as ICutParser.Calculate, so the result of CutParser or Next can be
        /// returned directly.
        /// </summary>
        List<CutParsing.CutTypes.ICut> Calculate(IParsedElement beam, CutInfo cutInfo);
    }

    public interface ICutParser
    {
        List<CutParsing.CutTypes.ICut> Calculate(IParsedElement element, CutInfo cutInfo);
    }
}
