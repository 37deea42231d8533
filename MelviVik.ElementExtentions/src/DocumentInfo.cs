using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelviVik.ElementExtentions
{
    /// <summary>
    /// A document that rooms and spaces can come from: the host document, or one linked into it
    /// with its link instance.
    /// </summary>
    public class DocumentInfo
    {
        public Document Document;

        /// <summary>
        /// The link instance that brings the document in; null for the host document.
        /// </summary>
        public RevitLinkInstance LinkInstance;

        /// <summary>
        /// The host document first, then every linked document with its link instance.
        /// </summary>
        public static List<DocumentInfo> GetAllDocumentsInformation(Document doc)
        {
            var documentsInformation = new List<DocumentInfo> { new DocumentInfo { Document = doc } };
            foreach (var element in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).ToElements())
            {
                var linkInstance = element as RevitLinkInstance;
                if (linkInstance.GetLinkDocument() != null)
                {
                    documentsInformation.Add(new DocumentInfo { Document = linkInstance.GetLinkDocument(), LinkInstance = linkInstance });
                }
            }

            return documentsInformation;
        }
    }
}
