using System;
using Ac.Gui.Controls;
using Ac.ProgressBar;
using Ac.Products;

namespace MelviVik.Utilities.AppDomainUtils
{
    /// <summary>
    /// Класс обертка вокруг config файла, чтобы не было разночтений в написаниях путей к параметрам, хранимым в config
    /// </summary>
    public class ConfigAppDomain
    {
        /// <summary>
        /// GetComponentLibaryPathToMetricOrImperial
        /// </summary>
        public static string GetComponentLibaryPathToMetricOrImperial()
        {
            // Reads LibraryPathFull, a different key from the LibraryPath key written by
            // SetComponentLibaryPath.
            return GetValue("PelreLiaRevitBidExtentionsD43.LibraryPathFull", "");
        }

        /// <summary>
        /// Запись пути к компонентам библиотечных семейств T4R
        /// </summary>
        public static void SetComponentLibaryPath(string path)
        {
            try
            {
                SetValue("PelreLiaRevitBidExtentionsD43.LibraryPath", path);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Получения пути к компонентам библиотечных семейств T4R
        /// </summary>
        public static string GetComponentLibaryPath()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.LibraryPath", "");
        }


        /// <summary>
        /// Запись пути к компонентам библиотечных семейств T4B
        /// </summary>
        public static void SetComponentLibaryPathDomain(string path)
        {
            try
            {
                SetValue("MelviVik.Domain.LibraryPath", path);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Получения пути к компонентам библиотечных семейств T4B
        /// </summary>
        public static string GetComponentLibaryPathDomain()
        {
            try
            {
                return GetValue("MelviVik.Domain.LibraryPath", "");
            }
            catch
            {
                // ignored
            }

            return "";
        }


        /// <summary>
        /// Получение пути к папке данных T4B
        /// </summary>
        public static string GetComponentDataFolderPathDomain()
        {
            try
            {
                return GetValue("Ac.Domain.DataFolderPath", "");
            }
            catch
            {
                // ignored
            }

            return "";
        }

        /// <summary>
        /// Устанавливает значения AppDomain
        /// </summary>
        public static void SetValue(string code, string value)
        {
            try
            {
                // Values live in the current AppDomain and are seen by all code running in it.
                // Storing null makes later GetValue calls fall back to their default.
                AppDomain.CurrentDomain.SetData(code, value);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Получает значение AppDomain
        /// </summary>
        public static string GetValue(string code, string defaulValue)
        {
            try
            {
                var res = AppDomain.CurrentDomain.GetData(code);
                // Stored objects that are not strings come back through ToString.
                if (res != null) return res.ToString();
                return defaulValue;
            }
            catch
            {
                // ignored
            }

            return defaulValue;
        }

        /// <summary>
        /// Инициалищирует AppDomain
        /// </summary>
        public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductD43,
            string ApplicationData_SubProductD43, string HelpURL)
        {
            try
            {
                SetValue("PelreLiaRevitBidExtentionsD43.LocalizationLanguage", LocalizationLanguage);
                SetValue("PelreLiaRevitBidExtentionsD43.HelpURL", HelpURL);
                // These keys must stay equal to the resource names, because ApplicationData looks
                // them up with nameof(Resources.ApplicationData_ProductD43) and
                // nameof(Resources.ApplicationData_SubProductD43).
                SetValue("ApplicationData_ProductD43", ApplicationData_ProductD43);
                // The subproduct override key read by ApplicationData is not written here, so a
                // value stored there earlier still wins over this subproduct.
                SetValue("ApplicationData_SubProductD43", ApplicationData_SubProductD43);
                // An exception here skips the ActiveFunction reset below, while the values set
                // above stay in place.
                Progress.HideCancelButton();
                SetValue("PelreLiaRevitBidExtentionsD43.ActiveFunction", "");
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Инициалищирует AppDomain
        /// </summary>
        public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductD43,
            string ApplicationData_SubProductD43, string HelpURL, string ComponentDisplayName)
        {
            InitAppDomain(LocalizationLanguage, ApplicationData_ProductD43, ApplicationData_SubProductD43, HelpURL);
            // The display name is set after the base initialisation, even if that step swallowed
            // an error.
            SetComponentDisplayName(ComponentDisplayName);
        }

        /// <summary>
        /// Устанавливает значение ComponentDisplayName
        /// </summary>
        public static void SetComponentDisplayName(string ComponentDisplayName)
        {
            SetValue("PelreLiaRevitBidExtentionsD43.ComponentDisplayName", ComponentDisplayName);
        }

        /// <summary>
        /// Устанавливает значение ComponentName. Например: "tools4revit", "tools4buildbim"
        /// </summary>
        public static void SetComponentName(string componentName)
        {
            SetValue("PelreLiaRevitBidExtentionsD43.ComponentName", componentName);
        }

        /// <summary>
        /// Получает значение ComponentDisplayName
        /// </summary>
        public static string GetComponentDisplayName()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.ComponentDisplayName", "");
        }

        /// <summary>
        /// Устанавливает значение ActiveFunction
        /// </summary>
        public static void SetActiveFunction(string value)
        {
            SetValue("PelreLiaRevitBidExtentionsD43.ActiveFunction", value);
        }

        /// <summary>
        /// Получает значение ActiveFunction
        /// </summary>
        public static string GetActiveFunction()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.ActiveFunction", "");
        }

        /// <summary>
        /// Получает значение ComponentName. По умолчанию "tools4revit"
        /// </summary>
        public static string GetComponentName()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.ComponentName", "tools4revit");
        }

        /// <summary>
        /// Устанавливает значение DisplayVersion
        /// </summary>
        public static void SetDisplayVersion(string displayVersion)
        {
            SetValue("PelreLiaRevitBidExtentionsD43.DisplayVersion", displayVersion);
        }

        /// <summary>
        /// Получает значение GetDisplayVersion
        /// </summary>
        public static string GetDisplayVersion()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.DisplayVersion", "");
        }

        /// <summary>
        /// Устанавливает значение ComponentProgramDataForlder
        /// </summary>
        public static void SetComponentProgramDataForlder(string programDataForlder)
        {
            SetValue("PelreLiaRevitBidExtentionsD43.ProgramDataForlder", programDataForlder);
        }

        /// <summary>
        /// Получает значение ComponentProgramDataForlder
        /// </summary>
        public static string GetComponentProgramDataForlder()
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.ProgramDataForlder", "");
        }

        /// <summary>
        /// Переход по адресу HelpURL
        /// </summary>
        public static void ShowHelp()
        {
            try
            {
                var url = GetHelpUrl();
                // Any exception from opening the link is swallowed, so a bad address fails
                // silently.
                if (url != null)
                    HttpLinkLauncher.OpenLink(url);
            }
            catch (Exception)
            {
            }
        }

        public static string GetHelpUrl(string defaultValue = "")
        {
            return GetValue("PelreLiaRevitBidExtentionsD43.HelpURL", defaultValue);
        }

        /// <summary>
        /// Установка камерного ЕИ в программе
        /// </summary>
        public static void SetComponentLibraryUnitType(string unitType)
        {
            try
            {
                SetValue("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
            }
            catch
            {
                // ignored
            }
        }

        public static string GetComponentLibraryUnitType()
        {
            try
            {
                return GetValue("Ac.RevitTRME.Extentions.LibraryUnitType", "");
            }
            catch
            {
                // ignored
            }

            return "";
        }

        /// <summary>
        /// GetHelpAdress
        /// </summary>
        public static string GetHelpAdress(Component component)
        {
            try
            {
                // The help address is stored under the AppGuid value followed by HelpUrl; a value
                // abc gives the key "abcHelpUrl".
                var prm = component.Parameters.Find(x => x.Key == "AppGuid");
                if (prm != null && !string.IsNullOrWhiteSpace(prm.Value))
                {
                    var url = GetValue(prm.Value + "HelpUrl", "");
                    if (!string.IsNullOrWhiteSpace(url)) return url;
                }
            }
            catch
            {
            }

            // A missing or blank parameter, a blank stored address or any exception all give an
            // empty string.
            return string.Empty;
        }

        #region SmartDock domain settings

        /// <summary>
        /// Записать код языка в AppDomain
        /// </summary>
        /// <param name="twoLetterIsoLanguage">Код языка в формате "en"</param>
        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            // Blank input falls back to "en" instead of clearing the stored language.
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
                twoLetterIsoLanguage = "en";
            SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }

        /// <summary>
        /// Получить код языка из AppDomain
        /// </summary>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Код языка в формате "en"</returns>
        public static string GetDesiredLanguage(string defaultValue = "en")
        {
            return GetValue(DesiredLanguageDomainKey, defaultValue);
        }

        /// <summary>
        /// These keys are mutable public fields. Reassigning one changes the key every getter and
        /// setter here uses, and values stored under the old key are no longer found.
        /// </summary>
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";
        public static string SmartDockVendorPanelNameDomainKey = "SmartDockVendorPanelName";
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        
        /// <summary>
        /// Получить значения из AppDomain, хранимые SmartDock
        /// </summary>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Код поставщика</returns>
        public static string GetDockVendorDomainValue(string defaultValue)
        {
            return GetValue(SmartDockVendorDomainKey, defaultValue);
        }

        /// <summary>
        /// Получить название вкладки по дефолту
        /// </summary>
        public static string GetPanelNameBySmartDock()
        {
            return GetValue(SmartDockVendorPanelNameDomainKey, "TOOLS 4 BIM");
        }
        #endregion
    }
}
