using System;
using System.IO;
using MelviVik.Utilities.Properties;
using MelviVik.Utilities.SerializationUtils;

namespace MelviVik.Utilities.AppDomainUtils
{
    /// <summary> Отвечает за работу с папками с файлами на сервере </summary>
    public class ApplicationData
    {
        /// <summary> Отвечает за действия при условии, что файл уже существует. </summary>
        public enum FileExistsAction
        {
            /// <summary>
            /// Leaves an existing file in place and returns its path unchanged.
            /// </summary>
            None,
            Delete,
            /// <summary>
            /// Tries to delete the existing file; if the delete throws for any reason, falls back
            /// to the first free numbered name, as AddIndex does.
            /// </summary>
            DeleteOrAddIndex,
            /// <summary>
            /// Never deletes: appends 1, 2, ... before the extension until the name is free. With
            /// report.xml and report1.xml present, the result is report2.xml.
            /// </summary>
            AddIndex
        }

        /// <summary>
        /// Раcположение в папке AppData\Roaming\[продукт]\[Название формата в внутренних настройках]. Например: 
        /// C:\Users\[пользователь]\AppData\Roaming\[продукт]\metric\FileName.afs.
        /// </summary>
        /// <param name="FileName">Название файла.</param>
        /// <param name="DeleteIfExist">Удалить, если файл уже существует.</param>
        public static string GetFileName(string FileName, bool DeleteIfExist)
        {
            // false maps to None, so an existing file is kept and its path returned.
            return GetFileName(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }

        /// <summary>
        /// Раcположение в папке AppData\Roaming\[продукт]. Например: 
        /// C:\Users\[пользователь]\AppData\Roaming\[продукт]\FileName.afs.
        /// </summary>
        /// <param name="FileName">Название файла.</param>
        /// <param name="DeleteIfExist">Удалить, если файл уже существует.</param>
        public static string GetFileNameInToolsFolder(string FileName, bool DeleteIfExist)
        {
            return GetFileNameInToolsFolder(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }

        /// <summary> Получить имя папки программы для хранения данных. </summary>
        public static string GetApplicationDataAndToolFolder()
        {
            // Builds AppData\Roaming\<product>\<subproduct> without creating anything on disk.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Values stored in the AppDomain by InitAppDomain take precedence; the resource
            // strings are only the fallback when nothing has been stored.
            var productD43 = ConfigAppDomain.GetValue(nameof(Resources.ApplicationData_ProductD43),
                Resources.ApplicationData_ProductD43);
            var subProductD43 = ConfigAppDomain.GetValue(nameof(Resources.ApplicationData_SubProductD43),
                Resources.ApplicationData_SubProductD43);
            // A value stored under this key replaces the subproduct chosen above. When the key is
            // absent, the previous value passes through unchanged.
            subProductD43 = ConfigAppDomain.GetValue("ApplicationData_SubProductD43_HACK",
                subProductD43);

            // Both parts must be relative, because Path.Combine discards everything before a
            // rooted argument.
            var folder = Path.Combine(productD43, subProductD43);
            var folderWithApp = Path.Combine(applicationDataFolder, folder);

            return folderWithApp;
        }

        /// <summary> Получить имя папки в папке AppData\Roaming\[продукт]\[подпапка]\folderName. Папка создается, если она не существует. </summary>
        public static string GetFolderInApplicationDataAndToolFolder(string folderName, bool createIfNotExist = true)
        {
            // Unlike the toolName overload, this one creates the folder by default.
            var folder = GetApplicationDataAndToolFolder();
            folder = Path.Combine(folder, folderName);

            if (createIfNotExist && !InputOutputUtilities.DirectoryExists(folder))
                InputOutputUtilities.CreateDirectory(folder);

            return folder;
        }

        /// <summary> Возвращает путь: Например C:/Users/Компьютер/AppData/Roaming/[продукт]/ToolName </summary>
        /// <param name="toolName">Название инструмента. Например ToolName</param>
        public static string GetApplicationDataAndToolFolder(string toolName,
            bool createIfNotExist = false)
        {
            // Only the product folder is used here, not the subproduct or its override:
            // <AppData>\<product>\ToolName.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var productD43 = ConfigAppDomain.GetValue(nameof(Resources.ApplicationData_ProductD43),
                Resources.ApplicationData_ProductD43);
            var folder = Path.Combine(productD43, toolName);
            var folderWithApp = Path.Combine(applicationDataFolder, folder);
            if (createIfNotExist && !InputOutputUtilities.DirectoryExists(folderWithApp))
                InputOutputUtilities.CreateDirectory(folderWithApp);
            return folderWithApp;
        }

        /// <summary>Возвращает путь: Например C:/Users/Компьютер/AppData/Roaming/Название утилиты/ToolName 2018</summary>
        /// <param name="t4rName">Название утилиты. Например: tools4revit.</param>
        /// <param name="toolWithVersionName">Название инструмента с версией. Например ToolName 2018.</param>
        public static string GetApplicationDataAndToolFolder(string t4rName, string toolWithVersionName)
        {
            // Ignores the configured product name; t4rName is used as given, and nothing is
            // created.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var folder = Path.Combine(applicationDataFolder, t4rName, toolWithVersionName);
            return folder;
        }

        /// <summary>
        /// Возвращает папку продукта в AppData\Roaming
        /// </summary>
        public static string GetApplicationData()
        {
            // No subproduct is added, and the folder is not created.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var productD43 = ConfigAppDomain.GetValue(
                nameof(Resources.ApplicationData_ProductD43), Resources.ApplicationData_ProductD43);
            var applicationFolder = Path.Combine(applicationDataFolder, productD43);
            return applicationFolder;
        }

        /// <summary> Раcположение в папке AppData\Roaming\[продукт]\[Название формата в внутренних настройках]. Например: 
        /// C:\Users\[пользователь]\AppData\Roaming\[продукт]\metric\FileName.afs.</summary>
        /// <param name="FileName">Название файла.</param>
        /// <param name="fileExistsAction">Действия при условии, что файл уже существует: 
        /// Delete - удалить; DeleteOrAddIndex - попробывать удалить, в случае неудачи добавить индекс; AddIndex - добавить индекс.</param>
        public static string GetFileName(string FileName, FileExistsAction fileExistsAction)
        {
            FileName = StringUtils.PrepareFileName(FileName);
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var productD43 = ConfigAppDomain.GetValue(
                nameof(Resources.ApplicationData_ProductD43), Resources.ApplicationData_ProductD43);
            var subProductD43 = ConfigAppDomain.GetValue(
                nameof(Resources.ApplicationData_SubProductD43), Resources.ApplicationData_SubProductD43);

            subProductD43 = ConfigAppDomain.GetValue("ApplicationData_SubProductD43_HACK", subProductD43);

            var folder = Path.Combine(productD43, subProductD43);
            // FileName may carry its own subfolders. Combining and then splitting moves them into
            // the folder part: for sub\a.xml the folder becomes <product>\<subproduct>\sub and the
            // name becomes a.xml.
            var fullFileName = Path.Combine(folder, FileName);
            var fileName = Path.GetFileName(fullFileName);
            folder = Path.GetDirectoryName(fullFileName);

            var folderWithApp = Path.Combine(applicationDataFolder, folder);
            string result;

            // Missing levels are created one by one from AppData down, splitting on backslash.
            // Nested parts of the product, the subproduct and FileName all exist before the path
            // is returned.
            if (!Directory.Exists(folderWithApp))
            {
                var folders = folder.Split('\\');
                var curFolde = applicationDataFolder;
                foreach (var dir in folders)
                {
                    curFolde = Path.Combine(curFolde, dir);
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            // Even with None, the folder chain exists after this call. Read-only callers such as
            // DeserializeXml therefore also create folders.
            result = folderWithApp + @"\" + fileName;

            // Actions apply only when a file is already there; with None the path is returned as
            // is.
            if (File.Exists(result))
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(result);
                        break;
                    // File.Delete throws when the file is locked or access is denied. Any such
                    // exception leads to an indexed name instead of a failure.
                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            File.Delete(result);
                        }
                        catch (Exception)
                        {
                            // Indexing starts at 1, and the unnumbered name is never retried.
                            var fileIndex = 1;
                            do
                            {
                                // Only the leaf name is numbered. For sub\a.xml the candidate is
                                // a1.xml inside folderWithApp, which already includes sub.
                                var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                        fileIndex +
                                                        Path.GetExtension(FileName);
                                result = Path.Combine(folderWithApp, fileNameWithIndex);
                                fileIndex++;
                            } while (File.Exists(result));
                        }

                        break;

                    // The existing file is kept, and the caller gets a fresh numbered name beside
                    // it.
                    case FileExistsAction.AddIndex:
                        var fileIndex2 = 1;
                        do
                        {
                            var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                    fileIndex2 +
                                                    Path.GetExtension(FileName);
                            result = Path.Combine(folderWithApp, fileNameWithIndex);
                            fileIndex2++;
                        } while (File.Exists(result));

                        break;
                }

            return result;
        }

        /// <summary> Раcположение в пользовательской локальной папке. Например: 
        /// C:\Users\[пользователь]\AppData\Local\[Folder]\FileName.</summary>
        /// <param name="Folder">Папка.</param>
        /// <param name="FileName">Название файла.</param>
        /// <param name="fileExistsAction">Действия при условии, что файл уже существует: 
        /// Delete - удалить; остальные значения не изменяют файл.</param>
        public static string GetFileNameInUserLocal(string Folder, string FileName, FileExistsAction fileExistsAction)
        {
            // Uses AppData\Local rather than Roaming, with no product folder and no name
            // preparation: <LocalAppData>\Folder\FileName.
            var applicationDataFolder =
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var folderWithApp = Path.Combine(applicationDataFolder, Folder);
            if (!Directory.Exists(folderWithApp))
            {
                // Each backslash-separated part of Folder is created in turn below
                // LocalApplicationData.
                var folders = Folder.Split('\\');
                var curFolde = applicationDataFolder;
                for (var i = 0; i <= folders.Length - 1; i++)
                {
                    curFolde += @"\" + folders[i];
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            var result = Path.Combine(folderWithApp, FileName);
            // Only Delete has an effect here; DeleteOrAddIndex and AddIndex return the existing
            // path unchanged.
            if (File.Exists(result) && fileExistsAction == FileExistsAction.Delete)
                InputOutputUtilities.DeleteFile(result);
            return result;
        }

        /// <summary> Раcположение в указанной папке. Например C:\Компьюетер\Folder\fileName.ext</summary>
        /// <param name="FileName">Название файла.</param>
        /// <param name="Folder">Папка.</param>
        /// <param name="fileExistsAction">Действия при условии, что файл уже существует: 
        /// Delete - удалить; DeleteOrAddIndex - попробывать удалить, в случае неудачи добавить индекс; AddIndex - добавить индекс.</param>
        public static string GetFileNameInFolder(string FileName, string Folder, FileExistsAction fileExistsAction)
        {
            // Folder is taken as given; nothing from AppData or the configured product is added.
            if (!Directory.Exists(Folder))
            {
                var folders = Path.GetDirectoryName(FileName).Split('\\');
                var curFolde = Folder;
                for (var i = 0; i <= folders.Length - 1; i++)
                {
                    curFolde += @"\" + folders[i];
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            var result = Folder + @"\" + FileName;

            // Same existing-file handling as GetFileName, with numbered names placed directly
            // under Folder.
            if (File.Exists(result))
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(result);
                        break;
                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            File.Delete(result);
                        }
                        catch (Exception)
                        {
                            var fileIndex = 1;
                            do
                            {
                                var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                        fileIndex +
                                                        Path.GetExtension(FileName);
                                result = Path.Combine(Folder, fileNameWithIndex);
                                fileIndex++;
                            } while (File.Exists(result));
                        }

                        break;

                    case FileExistsAction.AddIndex:
                        var fileIndex2 = 1;
                        do
                        {
                            var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                    fileIndex2 +
                                                    Path.GetExtension(FileName);
                            result = Path.Combine(Folder, fileNameWithIndex);
                            fileIndex2++;
                        } while (File.Exists(result));

                        break;
                }

            return result;
        }

        /// <summary>Получить имя продукта для путей в файлах tools4revit</summary>
        public static string GetToolNameFolderName()
        {
            // Returns only the product part; the subproduct and its override are not consulted.
            var productD43 = ConfigAppDomain.GetValue(nameof(Resources.ApplicationData_ProductD43),
                Resources.ApplicationData_ProductD43);
            return productD43;
        }

        /// <summary> Раcположение в указанной папке. Например C:\Компьюетер\Folder\FolderName\</summary>
        /// <param name="FolderName">Название папки.</param>
        /// <param name="Folder">Папка.</param>
        /// <param name="fileExistsAction">Не используется.</param>
        public static string GetFolderNameInFolder(string FolderName, string Folder,
            FileExistsAction fileExistsAction)
        {
            var folderWithApp = Path.Combine(Folder, FolderName);
            if (!Directory.Exists(folderWithApp))
            {
                // Creates FolderName level by level under Folder. For Folder C:\Data and
                // FolderName a\b, it creates C:\Data\a and then C:\Data\a\b.
                var folders = FolderName.Split('\\');
                var curFolde = Folder;
                for (var i = 0; i <= folders.Length - 1; i++)
                {
                    curFolde += @"\" + folders[i];
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            return folderWithApp;
        }

        /// <summary> Раcположение в папке продукта в AppData\Roaming. Например: 
        /// C:\Users\[пользователь]\AppData\Roaming\[продукт]\FileName.</summary>
        /// <param name="FileName">Название файла.</param>
        /// <param name="fileExistsAction">Действия при условии, что файл уже существует: 
        /// Delete - удалить; DeleteOrAddIndex - попробывать удалить, в случае неудачи добавить индекс; AddIndex - добавить индекс.</param>
        public static string GetFileNameInToolsFolder(string FileName, FileExistsAction fileExistsAction)
        {
            // Places the file directly in the product folder. Unlike GetFileName, there is no
            // subproduct, no override key and no name preparation.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var productD43 = ConfigAppDomain.GetValue(
                nameof(Resources.ApplicationData_ProductD43), Resources.ApplicationData_ProductD43);
            var folder = Path.Combine(applicationDataFolder, productD43);
            if (!Directory.Exists(folder))
            {
                // The product value may itself contain backslashes; each level is created below
                // AppData in turn.
                var folders = productD43.Split('\\');
                var curFolde = applicationDataFolder;
                for (var i = 0; i <= folders.Length - 1; i++)
                {
                    curFolde = curFolde + '\\' + folders[i];
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            var result = folder + '\\' + FileName;

            if (File.Exists(result))
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(result);
                        break;
                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            File.Delete(result);
                        }
                        catch (Exception)
                        {
                            var fileIndex = 1;
                            do
                            {
                                var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                        fileIndex +
                                                        Path.GetExtension(FileName);
                                result = Path.Combine(folder, fileNameWithIndex);
                                fileIndex++;
                            } while (File.Exists(result));
                        }

                        break;

                    case FileExistsAction.AddIndex:
                        var fileIndex2 = 1;
                        do
                        {
                            var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                    fileIndex2 +
                                                    Path.GetExtension(FileName);
                            result = Path.Combine(folder, fileNameWithIndex);
                            fileIndex2++;
                        } while (File.Exists(result));

                        break;
                }

            return result;
        }

        /// <summary>
        /// Сохранить файл в формате .xml, в папку AppData\Roaming\[продукт]\[Название формата в внутренних настройках]
        /// Например: C:/Users/Компьютер/AppData/Roaming/[продукт]/metric/FileName.xml.
        /// </summary>
        /// <param name="oSerializationObject">Сериализуемый объект.</param>
        /// <param name="sFileName">Название файла.</param>
        public static void SerializeXml(object oSerializationObject, string sFileName)
        {
            // true maps to Delete, so an existing file is removed before Serializer writes the new
            // one. The folder chain is also created on the way.
            var fileName = GetFileName(sFileName, true);
            Serializer.SerializeXml(oSerializationObject, fileName);
        }

        /// <summary>
        /// Сохранить файл Xml в папку AppData\Roaming\ [productFolder] \ [subProductFolder], например 
        /// C:\Users\USERNAME\AppData\Roaming\[productFolder]\tools4revit\AC_Wall_Plumbing.xml.
        /// </summary>
        /// <param name="oSerializationObject">Сериализуемый объект.</param>
        /// <param name="sFileName">Название файла.</param>
        public static void SerializeXml(object oSerializationObject, string sFileName,
            string productFolder, string subProductFolder)
        {
            // Product and subproduct come from the arguments, not from AppDomain settings, so
            // InitAppDomain values have no effect here.
            var folder = Path.Combine(productFolder, subProductFolder);
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var folderWithApp = Path.Combine(applicationDataFolder, folder);
            if (!Directory.Exists(folderWithApp))
            {
                var folders = folder.Split('\\');
                var curFolde = applicationDataFolder;
                for (var i = 0; i <= folders.Length - 1; i++)
                {
                    curFolde = curFolde + '\\' + folders[i];
                    if (!Directory.Exists(curFolde))
                        Directory.CreateDirectory(curFolde);
                }
            }

            // Delete removes an old file of the same name before writing.
            var filePath = GetFullPath(folderWithApp, sFileName, FileExistsAction.Delete);
            Serializer.SerializeXml(oSerializationObject, filePath);
        }

        /// <summary>
        /// Delete a File
        /// Example:
        /// Filename : MyContacts.xml;
        /// Deletes file
        /// C:/Users/[user]/AppData/Roaming/[product]/metric/MyContacts.xml
        /// </summary>
        public static void DeleteFile(string sFileName)
        {
            // Resolving the name creates any missing folders, even when there is no file to
            // delete.
            var fileName = GetFileName(sFileName, true);
            InputOutputUtilities.DeleteFile(fileName);
        }

        /// <summary>
        /// Deserialize a XML File to an Object
        /// Example:
        /// Filename : MyContacts.xml;
        /// C:/Users/[user]/AppData/Roaming/[product]/metric/MyContacts.xml
        /// </summary>
        /// <param name="oSerializationClass">Фнициализируемый класс.</param>
        /// <param name="sFileName">Название файла.</param>
        /// <returns> returns an object of class oSerializationClass </returns>
        public static object DeserializeXml(Type oSerializationClass, string sFileName)
        {
            // false keeps any existing file, and a missing file gives null rather than an
            // exception. The last Serializer argument turns off the version compatibility check.
            var fileName = GetFileName(sFileName, false);

            return File.Exists(fileName) ? Serializer.DeserializeXml(oSerializationClass, fileName, false, false) : null;
        }

        /// <summary>
        /// Deserialize a XML File to an Object.
        /// Example:
        /// Filename : MyContacts.xml;
        /// C:/Users/[user]/AppData/Roaming/productFolder/subProductFolder/MyContacts.xml
        /// </summary>
        /// <param name="oSerializationClass">Фнициализируемый класс.</param>
        /// <param name="sFileName">Название файла.</param>
        /// <returns> returns an object of class oSerializationClass </returns>
        public static object DeserializeXml(Type oSerializationClass, string sFileName, string productFolder, string subProductFolder)
        {
            var folder = Path.Combine(productFolder, subProductFolder);
            // Unlike the name-only overload, this path creates no folders; GetFullPath with None
            // only joins folder and name.
            var filepath = GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder), sFileName, FileExistsAction.None);
            return File.Exists(filepath) ? Serializer.DeserializeXml(oSerializationClass, filepath, false, false) : null;
        }

        /// <summary>
        /// Возвращает путь к файлу
        /// </summary>
        /// <param name="sFileName">Название файла</param>
        /// <param name="productFolder">Название продукта</param>
        /// <param name="subProductFolder">Подпапка, если пусто, то возвращается AppData\Roaming\productFolder\sFile</param>
        public static string GetFilePath(string sFileName, string productFolder, string subProductFolder)
        {
            // An empty subProductFolder makes Path.Combine return productFolder alone, while null
            // throws ArgumentNullException.
            var folder = Path.Combine(productFolder, subProductFolder);

            var filepath = GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder), sFileName, FileExistsAction.None);
            return filepath;
        }

        /// <summary>
        /// Получить полный путь файла в папке.
        /// Example:
        ///     Folder : C:/Data; Filename : MyContacts.xml;
        ///     C:/Data/MyContacts.xml
        /// </summary>
        /// <param name="folder">Папка.</param>
        /// <param name="FileName">Название файла.</param>
        /// <param name="fileExistsAction">Действия при условии, что файл уже существует: 
        /// Delete - удалить; DeleteOrAddIndex - попробывать удалить, в случае неудачи добавить индекс; AddIndex - добавить индекс.</param>
        public static string GetFullPath(string folder, string FileName, FileExistsAction fileExistsAction)
        {
            // Creates no folders. If the folder is missing, no file can exist there, and the
            // joined path is returned unchanged.
            var result = folder + '\\' + FileName;
            if (File.Exists(result))
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(result);
                        break;
                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            File.Delete(result);
                        }
                        catch (Exception)
                        {
                            var fileIndex = 1;
                            do
                            {
                                var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                        fileIndex +
                                                        Path.GetExtension(FileName);
                                result = Path.Combine(folder, fileNameWithIndex);
                                fileIndex++;
                            } while (File.Exists(result));
                        }

                        break;

                    case FileExistsAction.AddIndex:
                        var fileIndex2 = 1;
                        do
                        {
                            var fileNameWithIndex = Path.GetFileNameWithoutExtension(FileName) +
                                                    fileIndex2 +
                                                    Path.GetExtension(FileName);
                            result = Path.Combine(folder, fileNameWithIndex);
                            fileIndex2++;
                        } while (File.Exists(result));

                        break;
                }

            return result;
        }

        /// <summary>
        /// Проверка прав доступа к созданию файлов в папке продукта в AppData\Roaming (или в самой AppData\Roaming, если папки продукта нет)
        /// </summary>
        /// <returns>false - нету прав доступа. Возможно пользователем запрещен доступ к этой папке. true - доступ есть </returns>
        public static bool CheckWritePermissionsInApplicationDataFolder()
        {
            // Reads the resource strings directly, not the AppDomain values. After InitAppDomain,
            // the probed folder can differ from the one GetFileName writes to.
            var applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var folderTemp = Path.Combine(
                Resources.ApplicationData_ProductD43, Resources.ApplicationData_SubProductD43);
            var folder = Path.Combine(applicationDataFolder, folderTemp);

            // Access is probed by actually writing. FileMode.Create overwrites any file already
            // named test_Permissions.txt, and the file is deleted afterwards.
            var fileTemp = folder + @"\test_Permissions.txt";

            if (Directory.Exists(folder))
            {
                try
                {
                    // Create the file, or overwrite if the file exists.
                    using (var fileStream = new FileStream(fileTemp, FileMode.Create))
                    using (TextWriter tw = new StreamWriter(fileStream))
                    {
                        tw.WriteLine("some text");
                    }

                    File.Delete(fileTemp);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    // Any other failure, such as an I/O error, is also reported as no access.
                    return false;
                }
            }
            else
            {
                // Without a product folder, the AppData root itself is probed.
                fileTemp = applicationDataFolder + @"\test_Permissions.txt";

                try
                {
                    // Create the file, or overwrite if the file exists.
                    using (var fileStream = new FileStream(fileTemp, FileMode.Create))
                    using (TextWriter tw = new StreamWriter(fileStream))
                    {
                        tw.WriteLine("sometext");
                    }

                    File.Delete(fileTemp);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Проверка прав доступа на диске по папке
        /// </summary>
        /// <returns>false - нету прав доступа. Возможно пользователем запрещен доступ к этой папке. true - доступ есть </returns>
        public static bool CheckWritePermissionsInApplicationDataFolder(string folder)
        {
            var file = folder + @"\test_Permissions.txt";
            // A folder that does not exist is not probed and counts as writable.
            if (Directory.Exists(folder))
                try
                {
                    // Create the file, or overwrite if the file exists.
                    using (var fileStream = new FileStream(file, FileMode.Create))
                    using (TextWriter tw = new StreamWriter(fileStream))
                    {
                        tw.WriteLine("some text");
                    }

                    File.Delete(file);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }

            return true;
        }

        /// <summary>
        /// Deserialize a XML File to an Object
        /// Example:
        /// Filename : MyContacts.xml;
        /// C:/Users/[user]/AppData/Roaming/[product]/metric/MyContacts.xml
        /// </summary>
        /// <param name="oSerializationClass">Фнициализируемый класс.</param>
        /// <param name="sFileName">Название файла.</param>
        /// <param name="catchExceptions">Обрабатывать ошибки.</param>
        /// <returns> returns an object of class oSerializationClass </returns>
        public static object DeserializeXml(Type oSerializationClass, string sFileName, bool catchExceptions)
        {
            // With catchExceptions, every exception, including one thrown while deserializing,
            // gives null, the same result as a missing file; without it, the exception is thrown.
            try
            {
                var fileName = GetFileName(sFileName, false);

                return File.Exists(fileName) ? Serializer.DeserializeXml(oSerializationClass, fileName, false, false) : null;
            }
            catch (Exception)
            {
                if (!catchExceptions) throw;
                return null;
            }
        }

        /// <summary> Десериализовать XML файл</summary>
        /// <param name="oSerializationClass">Класс десериализации</param>
        /// <param name="fullPath">Путь к файлу десериализации.</param>
        /// <param name="useCanDeserializeToCheck">Проверять поля: MainVersion и ProductVersion файла на совместимость с версией в памяти.</param>
        public static object DeserializeXmlFromPath(Type oSerializationClass, string fullPath, bool useCanDeserializeToCheck = false)
        {
            // The path is taken as given: no folders are created, and a missing file gives null.
            if (File.Exists(fullPath))
                return Serializer.DeserializeXml(oSerializationClass, fullPath, false, useCanDeserializeToCheck);
            return null;
        }

        /// <summary>
        /// Retrieve the File Path based on the filename input
        /// Example:
        /// Filename : MyContacts.xml;
        /// C:/Users/[user]/AppData/Roaming/[product]/metric/MyContacts.xml
        /// </summary>
        /// <param name="sFileName">Название файла.</param>
        public static string GetFilePath(string sFileName)
        {
            return GetFileName(sFileName, false);
        }

        /// <summary>
        /// Rename file into AppData/Roaming/[product]/[subproduct]/file.ext
        /// pathOld - путь к старому файлу
        /// pathNew - путь к новому файлу
        /// Returns whether the file was renamed.
        /// </summary>
        public static bool RenameFile(string pathOld, string pathNew)
        {
            try
            {
                // The source keeps any existing file (false). The target uses Delete, so
                // File.Copy, which does not overwrite, finds the name free.
                var oldFile = GetFileName(pathOld, false);
                var newFile = GetFileName(pathNew, true);
                // Copy then delete instead of a move, so the original stays if the copy fails. Any
                // exception gives false.
                File.Copy(oldFile, newFile);
                File.Delete(oldFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Сохранить файл Xml по полному пути файла
        /// </summary>
        /// <param name="oSerializationObject">Сериализуемый объект.</param>
        /// <param name="fullPath">Полный путь файла.</param>
        public static void SerializeXmlWithPath(object oSerializationObject, string fullPath)
        {
            Serializer.SerializeXml(oSerializationObject, fullPath);
        }

        /// <summary>
        /// Only builds the path; nothing is created.
        /// </summary>
        public static string GetFolderPath(string productFolder, string subProductFolder)
        {
            var folder = Path.Combine(productFolder, subProductFolder);
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder);
        }

        /// <summary>
        /// Удаляет файл по полному пути.
        /// Для других случаев используйте другой метод.
        /// </summary>
        /// <param name="fullPath">Полный путь файла</param>
        public static void DeleteFileByFullPath(string fullPath)
        {
            try
            {
                // File.Delete does not throw for a missing file; any other failure is swallowed.
                File.Delete(fullPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Копирует файл в папку продукта в AppData/Roaming
        /// С заменой файла, если он уже есть.
        /// </summary>
        public static string CopyFile2IsolatedStorage(string sourceFullFileName, string destinationFileName)
        {
            // true removes an existing destination so the non-overwriting File.Copy can succeed.
            // An empty string is returned when the copy throws.
            var destFile = GetFileName(destinationFileName, true);

            try
            {
                File.Copy(sourceFullFileName, destFile);
                return destFile;
            }
            catch
            {
            }

            return string.Empty;
        }

        public static void SetLibraryPaths(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
        {
            // Entries under the bare name and the T4B and T4R prefixed names are cleared first, so
            // only the T4B entry written below remains.
            RemoveFromLibraryPath(application, displayName);
            // Установка путям загружаемого проекта
            var dict = application.ControlledApplication.GetLibraryPaths();
            const string separator = " ";
            // The stored key gets the T4B prefix, so Walls becomes "T4B Walls".
            displayName = "T4B" + separator + displayName;
            foreach (var keyValuePair in dict)
            {
                if (!keyValuePair.Key.Equals(displayName)) continue;
                // The same path is already registered, so nothing is written back to the
                // application.
                if (keyValuePair.Value.Equals(libraryPath)) return;
                // The dictionary is changed inside the foreach. Returning right after keeps the
                // enumeration from resuming, which would throw for a changed collection.
                dict.Remove(keyValuePair);
                dict.Add(displayName, libraryPath);
                application.ControlledApplication.SetLibraryPaths(dict);
                return;
            }

            // Reached only when no entry with this key was found, so Add does not hit a duplicate
            // key.
            dict.Add(displayName, libraryPath);
            application.ControlledApplication.SetLibraryPaths(dict);
        }

        public static void RemoveLibraryPath(Autodesk.Revit.UI.UIControlledApplication application,
            string displayName, string libraryPath)
        {
        }

        public static void RemoveFromLibraryPath(Autodesk.Revit.UI.UIControlledApplication application,
            string displayName)
        {
            try
            {
                var dict = application.ControlledApplication.GetLibraryPaths();
                const string separator = " ";
                var displayName2 = "T4B" + separator + displayName;

                var res = false;
                // Three spellings are removed: for Walls these are "Walls", "T4B Walls" and "T4R
                // Walls".
                if (dict.ContainsKey(displayName))
                {
                    dict.Remove(displayName);
                    res = true;
                }

                if (dict.ContainsKey(displayName2))
                {
                    dict.Remove(displayName2);
                    res = true;
                }

                displayName2 = "T4R" + separator + displayName;
                if (dict.ContainsKey(displayName2))
                {
                    dict.Remove(displayName2);
                    res = true;
                }

                // Paths are written back only when something was removed. Any exception, including
                // one from the write, is swallowed.
                if (res) application.ControlledApplication.SetLibraryPaths(dict);
            }
            catch
            {
            }
        }
    }
}
