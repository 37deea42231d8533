// Stand-in for the CAD host's transactions and failure handling (Autodesk.Revit.DB): Transaction and
// SubTransaction restore the document on RollBack; Commit runs the failures preprocessor over new warnings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Autodesk.Revit.DB
{
    /// <summary>The document's state at a transaction's start: every field of the model state, the bindings,
    /// each element and each parameter, with the contents of their lists and dictionaries.</summary>
    internal class Snapshot
    {
        readonly List<(object owner, FieldInfo field, object value)> _fields = new List<(object, FieldInfo, object)>();
        readonly List<(IList list, object[] items)> _lists = new List<(IList, object[])>();
        readonly List<(IDictionary map, DictionaryEntry[] entries)> _maps = new List<(IDictionary, DictionaryEntry[])>();

        internal Snapshot(Document doc)
        {
            Capture(doc.state);
            Capture(doc.ParameterBindings);
            foreach (var element in doc.Elements)
            {
                Capture(element);
                foreach (var parameter in element.parameters) Capture(parameter);
            }
        }

        void Capture(object owner)
        {
            for (var type = owner.GetType(); type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(owner);
                    _fields.Add((owner, field, value));
                    if (value is IList list && !(value is Array)) _lists.Add((list, list.Cast<object>().ToArray()));
                    else if (value is IDictionary map) _maps.Add((map, Entries(map).ToArray()));
                }
            }
        }

        static IEnumerable<DictionaryEntry> Entries(IDictionary map)
        {
            for (var entry = map.GetEnumerator(); entry.MoveNext();) yield return entry.Entry;
        }

        internal void Restore()
        {
            foreach (var (owner, field, value) in _fields) field.SetValue(owner, value);
            foreach (var (list, items) in _lists)
            {
                list.Clear();
                foreach (var item in items) list.Add(item);
            }
            foreach (var (map, entries) in _maps)
            {
                map.Clear();
                foreach (var entry in entries) map[entry.Key] = entry.Value;
            }
        }
    }

    /// <summary>One undoable change of a document; only one is open per document at a time.</summary>
    public partial class Transaction : IDisposable
    {
        readonly Document _doc;
        string _name;
        TransactionStatus _status = TransactionStatus.Uninitialized;
        Snapshot _snapshot;
        int _firstWarning;
        FailureHandlingOptions _options = new FailureHandlingOptions();

        public Transaction(Document document)
        {
            _doc = document;
        }

        public Transaction(Document document, string name) : this(document)
        {
            _name = name;
        }

        public TransactionStatus GetStatus() => _status;
        public FailureHandlingOptions GetFailureHandlingOptions() => _options.Copy();
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => _options = options.Copy();

        public TransactionStatus Start() => Start(_name);

        public TransactionStatus Start(string transactionName)
        {
            if (_doc.openTransaction != null) throw new Exceptions.InvalidOperationException("A transaction is already open in the document.");
            if (string.IsNullOrEmpty(transactionName)) throw new Exceptions.ArgumentException("A transaction needs a name.");
            _name = transactionName;
            _snapshot = new Snapshot(_doc);
            _firstWarning = _doc.state.Warnings.Count;
            _doc.openTransaction = this;
            return _status = TransactionStatus.Started;
        }

        /// <summary>Runs the failures preprocessor over the warnings posted since Start, then keeps the changes
        /// (or rolls them back when the preprocessor asks).</summary>
        public TransactionStatus Commit()
        {
            RequireStarted();
            var preprocessor = _options.GetFailuresPreprocessor();
            if (preprocessor != null && _doc.state.Warnings.Count > _firstWarning)
            {
                var accessor = new FailuresAccessor(_doc, _firstWarning);
                if (preprocessor.PreprocessFailures(accessor) == FailureProcessingResult.ProceedWithRollBack) return RollBack();
            }
            _doc.openTransaction = null;
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            RequireStarted();
            _snapshot.Restore();
            _doc.openTransaction = null;
            return _status = TransactionStatus.RolledBack;
        }

        /// <summary>A transaction left open is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }

        void RequireStarted()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
        }
    }

    /// <summary>A part of the open transaction that can be rolled back on its own.</summary>
    public partial class SubTransaction : IDisposable
    {
        readonly Document _doc;
        TransactionStatus _status = TransactionStatus.Uninitialized;
        Snapshot _snapshot;

        public SubTransaction(Document document)
        {
            _doc = document;
        }

        public TransactionStatus GetStatus() => _status;

        public TransactionStatus Start()
        {
            if (_doc.openTransaction == null) throw new Exceptions.InvalidOperationException("A sub-transaction can start only inside an open transaction.");
            if (_status == TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The sub-transaction has already been started.");
            _snapshot = new Snapshot(_doc);
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            RequireStarted();
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            RequireStarted();
            _snapshot.Restore();
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }

        void RequireStarted()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The sub-transaction has not been started.");
        }
    }

    /// <summary>How a transaction treats its failures.</summary>
    public partial class FailureHandlingOptions
    {
        IFailuresPreprocessor _preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            _preprocessor = preprocessor;
            return this;
        }

        public IFailuresPreprocessor GetFailuresPreprocessor() => _preprocessor;

        /// <summary>Kept for the caller: a rollback here always drops the failures it posted.</summary>
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) => this;

        internal FailureHandlingOptions Copy() => (FailureHandlingOptions)MemberwiseClone();
    }

    /// <summary>Sees the failures of a transaction before it commits.</summary>
    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; }
        internal string Description { get; set; } = "";
    }

    /// <summary>The failures that the host itself posts.</summary>
    public static class BuiltInFailures
    {
        public static class RoomFailures
        {
            public static readonly FailureDefinitionId RoomNotEnclosed =
                new FailureDefinitionId(new Guid("4f0bba25-e17f-480a-a763-d97d184be18a")) { Description = "Element is not in a properly enclosed region" };
        }
    }

    /// <summary>A warning about some elements.</summary>
    public partial class FailureMessage
    {
        readonly FailureDefinitionId _id;
        readonly List<ElementId> _failing = new List<ElementId>();

        public FailureMessage(FailureDefinitionId id)
        {
            _id = id;
        }

        public FailureMessage SetFailingElement(ElementId id)
        {
            _failing.Add(id);
            return this;
        }

        public FailureDefinitionId GetFailureDefinitionId() => _id;
        public string GetDescriptionText() => _id.Description;
        /// <summary>
        /// Always Warning in this stub; in Revit the severity comes from the failure's definition,
        /// so an error-level failure would report a different severity and DeleteWarning would
        /// refuse it.
        /// </summary>
        public FailureSeverity GetSeverity() => FailureSeverity.Warning;
        public ICollection<ElementId> GetFailingElements() => _failing.ToList();
    }

    public partial class FailureMessageAccessor
    {
        internal readonly FailureMessage message;

        internal FailureMessageAccessor(FailureMessage message)
        {
            this.message = message;
        }

        public FailureSeverity GetSeverity() => message.GetSeverity();
        public string GetDescriptionText() => message.GetDescriptionText();
        public FailureDefinitionId GetFailureDefinitionId() => message.GetFailureDefinitionId();
        public ICollection<ElementId> GetFailingElementIds() => message.GetFailingElements();
    }

    /// <summary>The failures posted in a committing transaction.</summary>
    public partial class FailuresAccessor
    {
        readonly Document _doc;
        readonly int _first;

        internal FailuresAccessor(Document doc, int first)
        {
            _doc = doc;
            _first = first;
        }

        public IList<FailureMessageAccessor> GetFailureMessages() => Mine().Select(m => new FailureMessageAccessor(m)).ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning) throw new Exceptions.ArgumentException("Only warnings can be deleted.");
            _doc.state.Warnings.Remove(failure.message);
        }

        List<FailureMessage> Mine() => _doc.state.Warnings.Skip(_first).ToList();
    }
}
