using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Core;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Tests.Support
{
    /// <summary>
    /// Runs one command method of Core behind the licence: the licence checks refuse here, so this
    /// does what StartProtected does after them (the AppDomain settings, _doc, _uidoc and a started
    /// _transaction), invokes the private method and then commits or rolls back by its Result.
    /// </summary>
    internal static class CoreRunner
    {
        public static Result Run(UIApplication uiApp, string method, params object[] arguments)
        {
            ConfigAppDomain.InitAppDomain("en", "MelviVik.Tests", "RAS", "", "Rooms, Areas and Spaces");
            ConfigAppDomain.SetComponentName("Rooms, Areas and Spaces");
            var doc = uiApp.ActiveUIDocument.Document;
            var core = new Core { uiApp = uiApp };
            var transaction = new Transaction(doc);
            transaction.Start("test");
            Set(core, "_doc", doc);
            Set(core, "_uidoc", new UIDocument(doc));
            Set(core, "_transaction", transaction);

            var result = (Result)typeof(Core).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(core, arguments);
            if (transaction.GetStatus() == TransactionStatus.Started)
            {
                if (result == Result.Succeeded) transaction.Commit();
                else transaction.RollBack();
            }

            return result;
        }

        static void Set(Core core, string field, object value)
        {
            typeof(Core).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core, value);
        }
    }
}
