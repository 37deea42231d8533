using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelviVik.ElementUtils
{
    /// <summary>
    /// The host document and the documents linked into it.
    /// </summary>
    public static class DocumentUtils
    {
        /// <summary>
        /// The document itself first, then its linked documents.
        /// </summary>
        public static List<Document> GetAllDocuments(Document doc)
        {
            var documents = new List<Document> { doc };
            documents.AddRange(GetLinkedDocuments(doc));
            return documents;
        }

        public static List<Document> GetLinkedDocuments(Document doc)
        {
            var documents = new List<Document>();
            foreach (var element in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).ToElements())
            {
                var linkedDocument = (element as RevitLinkInstance).GetLinkDocument();
                if (linkedDocument != null && !documents.Contains(linkedDocument))
                {
                    documents.Add(linkedDocument);
                }
            }

            return documents;
        }

        /// <summary>
        /// True when the document is not the active one, that is, it is one of its links.
        /// </summary>
        public static bool IsDocumentLinked(Document document, Document activeDocument)
        {
            return !document.Equals(activeDocument);
        }

        public static void DeleteElement(Document doc, Element element)
        {
            doc.Delete(element.Id);
        }
    }
}
