// Stand-in for the CAD host's cut utilities (Autodesk.Revit.DB): SolidSolidCutUtils and InstanceVoidCutUtils
// record the cut between a pair of elements in the document and refuse a pair they cannot cut.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>One element's solid cuts another's.</summary>
    public static class SolidSolidCutUtils
    {
        /// <summary>Both elements need a solid and the same document; a cut already made the other way round is refused.</summary>
        public static void AddCutBetweenSolids(Document document, Element solidToBeCut, Element cuttingSolid)
        {
            if (solidToBeCut == null || cuttingSolid == null || solidToBeCut.Id == cuttingSolid.Id || !solidToBeCut.HasSolid || !cuttingSolid.HasSolid
                || solidToBeCut.Document != document || cuttingSolid.Document != document)
                throw new Exceptions.ArgumentException("The elements cannot be cut: each needs its own solid in this document.");
            if (Cuts.Exists(document.state.SolidCuts, solidToBeCut.Id, cuttingSolid.Id)) return;
            if (Cuts.Exists(document.state.SolidCuts, cuttingSolid.Id, solidToBeCut.Id))
                throw new Exceptions.InvalidOperationException("The cutting element is already cut by the other element.");
            document.state.SolidCuts.Add(new[] { solidToBeCut.Id, cuttingSolid.Id });
        }

        public static ICollection<ElementId> GetCuttingSolids(Element element) => Cuts.Other(element.Document.state.SolidCuts, element.Id, 0);
        public static ICollection<ElementId> GetSolidsBeingCut(Element element) => Cuts.Other(element.Document.state.SolidCuts, element.Id, 1);
    }

    /// <summary>A family instance's void cuts an element.</summary>
    public static class InstanceVoidCutUtils
    {
        /// <summary>The element needs a solid; the cutting element must be a family instance whose symbol has a void.</summary>
        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!IsVoidInstanceCuttingElement(cuttingInstance))
                throw new Exceptions.ArgumentException("The cutting element is not a family instance with a void.");
            if (element == null || !CanBeCutWithVoid(element) || element.Id == cuttingInstance.Id || element.Document != document || cuttingInstance.Document != document)
                throw new Exceptions.ArgumentException("The element cannot be cut with a void.");
            if (!Cuts.Exists(document.state.VoidCuts, element.Id, cuttingInstance.Id)) document.state.VoidCuts.Add(new[] { element.Id, cuttingInstance.Id });
        }

        public static bool CanBeCutWithVoid(Element element) => element.HasSolid;
        public static bool IsVoidInstanceCuttingElement(Element element) => element is FamilyInstance instance && instance.Symbol.hasVoid;
        public static ICollection<ElementId> GetElementsBeingCut(Element cuttingInstance) => Cuts.Other(cuttingInstance.Document.state.VoidCuts, cuttingInstance.Id, 1);
        public static ICollection<ElementId> GetCuttingVoidInstances(Element element) => Cuts.Other(element.Document.state.VoidCuts, element.Id, 0);
    }

    /// <summary>Cuts are kept as [cut element, cutting element] pairs.</summary>
    internal static class Cuts
    {
        internal static bool Exists(List<ElementId[]> cuts, ElementId cut, ElementId cutting) => cuts.Exists(c => c[0] == cut && c[1] == cutting);

        /// <summary>The other element of the pairs in which the id stands at position index.</summary>
        internal static ICollection<ElementId> Other(List<ElementId[]> cuts, ElementId id, int index) =>
            cuts.Where(c => c[index] == id).Select(c => c[1 - index]).ToList();
    }
}
