using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using App.Xml;

namespace Utilities
{
    /// <summary>
    /// Static file helpers. Numbered names have the form directory + keyword + one separator
    /// character + number. Every method that reads or creates such names takes a lock keyed by the
    /// directory, so the latest number and the new name are derived under the same lock.
    /// </summary>
    public class FileHelper
    {
        [DllImport("urlmon.dll", EntryPoint = "FindMimeFromData", CharSet = CharSet.Auto)]
        private static extern UInt32 FindMimeFromData(UInt32 pBC, [MarshalAs(UnmanagedType.LPStr)] string pwzUrl, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, uint cbSize, [MarshalAs(UnmanagedType.LPStr)] string pwzMimeProposed, UInt32 dwMimeFlags, out IntPtr ppwzMimeOut, UInt32 dwReserved);

        //
        // Резюме:
        //     Получите строку для файла CSV, представляющую набор полей.
        //
        // Параметры:
        //   items:
        //
        //   valueType:
        //     Тип ячейки в строке.
        public static string JoinFields(object[] items, ReportLevel valueType)
        {
            string separator = GetSeparator(valueType);
            StringBuilder builder = new StringBuilder();
            // GetUpperBound(0) is -1 for an empty array, and the result is then an empty string.
            int upperBound = items.GetUpperBound(0);
            for (int index = 0; index <= upperBound; index++)
            {
                if (index > 0)
                {
                    builder.Append(separator);
                }

                // A null element makes ToString throw. Callers must pass non-null items.
                string item = items[index].ToString();
                AppendField(builder, item, separator);
            }
            string value = builder.ToString();
            return value;
        }

        //
        // Резюме:
        //     Метод для добавления значения в переданный StringBuilder
        private static void AppendField(StringBuilder builder, string value, string separator)
        {
            bool needsQuotes = false;
            // Which characters force quoting depends on the separator in use. A separator that
            // matches neither branch means values are never quoted.
            if (separator == App2.ResourceStrings.aftg())
            {
                needsQuotes = value.IndexOfAny(new char[4] { ',', '"', '\n', '\r' }) != -1;
            }
            else if (separator == App2.ResourceStrings.aimz())
            {
                needsQuotes = value.IndexOfAny(new char[4] { '\t', '"', '\n', '\r' }) != -1;
            }

            if (needsQuotes)
            {
                // Existing quote strings are replaced before wrapping, so the quoting added below
                // is not confused with content.
                value = value.Replace(App2.ResourceStrings.afbn(), App2.ResourceStrings.afth());
                value = App2.ResourceStrings.afbn() + value + App2.ResourceStrings.afbn();
            }

            builder.Append(value);
        }

        //
        // Резюме:
        //     Метод для получения разделителя в файле csv
        private static string GetSeparator(ReportLevel valueType)
        {
            // Only TabSeparated selects the tab separator. Every other value, including 0, uses
            // the default one.
            string result = ((valueType != 0 && valueType == ReportLevel.TabSeparated) ? App2.ResourceStrings.aimz() : App2.ResourceStrings.aftg());
            return result;
        }

        //
        // Резюме:
        //     Удалить файл
        //
        // Параметры:
        //   fileName:
        //     Путь и имя файла
        //
        // Возврат:
        //     Возвращает true в случае успешного удаления
        public static bool DeleteFile(string fileName)
        {
            try
            {
                // File.Delete does not throw when the file is absent, so a missing file also
                // returns true. Only errors such as a locked file or a bad path give false.
                File.Delete(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //
        // Резюме:
        //     Прочитать весь файл
        //
        // Параметры:
        //   path:
        //     Путь к файлу
        //
        // Возврат:
        //     Пустая строка или считанную строку
        public static string ReadText(string path)
        {
            string result = ReadFileOrDefault(path, string.Empty);
            return result;
        }

        //
        // Резюме:
        //     Прочитать весь файл
        //
        // Параметры:
        //   path:
        //     Путь к файлу
        //
        //   defaultValue:
        //     Возвращаемое значение по умолчанию
        //
        // Возврат:
        //     Строка считанная из файла, иначе defaultValue
        public static string ReadFileOrDefault(string path, string defaultValue)
        {
            string text = defaultValue;
            try
            {
                // File.OpenText reads as UTF-8 and detects a byte order mark. Any failure,
                // including a missing file, returns defaultValue.
                using (StreamReader streamReader = File.OpenText(path))
                {
                    text = streamReader.ReadToEnd();
                }

                return text;
            }
            catch
            {
                return text;
            }
        }

        //
        // Резюме:
        //     Записать строку в файл, если файл существует, перезаписывает файл
        //
        // Параметры:
        //   path:
        //     Путь к файлу
        //
        //   content:
        //     Строка для записи
        //
        // Возврат:
        //     Возвращает true в случае успешной записи в файл
        public static bool WriteFile(string path, string content)
        {
            try
            {
                // File.CreateText truncates an existing file. Any failure returns false without
                // any detail.
                using (StreamWriter streamWriter = File.CreateText(path))
                {
                    streamWriter.Write(content);
                    streamWriter.Flush();
                }

                return true;
            }
            catch
            {
            }

            return false;
        }

        //
        // Резюме:
        //     Метод копирования файла
        //
        // Параметры:
        //   pathSource:
        //     Путь к файлу источнику
        //
        //   pathDestination:
        //     Путь к файлу приемнику
        public static bool CopyFileIfMissing(string pathSource, string pathDestination)
        {
            if (!File.Exists(pathSource))
            {
                return false;
            }

            // An existing destination is never overwritten. The method then returns false, just as
            // it does for a missing source.
            if (File.Exists(pathDestination))
            {
                return false;
            }

            try
            {
                FileInfo fileInfo = new FileInfo(pathDestination);
                // The destination folder is created first, because File.Copy does not create
                // missing directories.
                Directory.CreateDirectory(fileInfo.DirectoryName);
                File.Copy(pathSource, pathDestination);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //
        // Резюме:
        //     Метод для преобразования целого значения в строку
        //
        // Параметры:
        //   integerValue:
        //     Целое значение
        //
        //   precision:
        //     Точность значения до запятой
        //
        // Возврат:
        //     Строка
        public static string PadNumber(object integerValue, int precision)
        {
            string value = integerValue.ToString();
            int result = 0;
            // Only values whose text parses as an int are formatted. Anything else gives an empty
            // string, which BuildPaddedName treats as "no name".
            if (int.TryParse(value, out result))
            {
                // precision is the number of zero placeholders, so 3 renders 7 as "007" and 1234
                // as "1234". Longer numbers are never cut.
                string arg = new string('0', precision);
                return string.Format(App2.ResourceStrings.akiy() + arg + App2.ResourceStrings.ajlg(), result);
            }

            return string.Empty;
        }

        //
        // Резюме:
        //     Метод для поиска макимального значения, если в конце файла есть число (с поиском
        //     по маске)
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        // Возврат:
        //     Возвращает максимальное значение
        public static int GetLastSequence(string directoryPath, string keywords, string format)
        {
            // The lock is keyed by the directory path and covers both the lookup and the parse, so
            // the number reflects a single listing.
            using (new NamedMutexLock(directoryPath))
            {
                string fileNameMax = FindLatestName(directoryPath, keywords, format);
                return ParseSequenceNumber(fileNameMax, directoryPath.Length, keywords);
            }
        }

        //
        // Резюме:
        //     Метод для получения числового значения в конце файла
        //
        // Параметры:
        //   filename:
        //     имя файла
        //
        //   inputLength:
        //     Размер пути
        //
        //   keywords:
        //     ключевое слово
        //
        // Возврат:
        //     Возвращает значение
        public static int ParseSequenceNumber(string filename, int inputLength, string keywords)
        {
            // FindLatestEntry returns an empty string when nothing matches, and that maps to 0, so
            // the next generated number is 1.
            if (filename == string.Empty)
            {
                return 0;
            }

            // Skips the directory prefix, the keyword and one more character, so the file name
            // must begin with directoryPath exactly as passed, including any trailing separator.
            // For example, a directory of length 10 and a keyword of length 4 make the number
            // start at index 15. A shorter name makes Substring throw.
            filename = filename.Substring(inputLength + keywords.Length + 1);
            // Only the text before the first '-' or '.' is taken as the number, so a suffix such
            // as "-copy" or the extension does not stop the parse.
            filename = filename.Split('-', '.')[0];
            int result = 0;
            // Anything that is not a plain integer, including an empty piece, gives 0, the same as
            // "no file found".
            if (int.TryParse(filename, out result))
            {
                return result;
            }

            return 0;
        }

        //
        // Резюме:
        //     Метод для получения полного пути к файлу с заданным значением (с маской)
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   intValue:
        //     Число
        //
        // Возврат:
        //     Возвращает полный путь к файлу
        public static string BuildNumberedName(string directoryPath, string keywords, string format, object intValue)
        {
            return BuildPaddedName(directoryPath, keywords, format, intValue, 3);
        }

        //
        // Резюме:
        //     Метод для получения полного пути к файлу с заданным значением (с маской)
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   intValue:
        //     Число
        //
        //   precision:
        //     Точность числа
        //
        // Возврат:
        //     Возвращает полный путь к файлу
        public static string BuildPaddedName(string directoryPath, string keywords, string format, object intValue, int precision)
        {
            directoryPath = NormalizeDirectory(directoryPath);
            intValue = PadNumber(intValue, precision);
            // An empty padded value means the number was not an integer, and no path is built.
            if ((string)intValue == string.Empty)
            {
                return string.Empty;
            }

            return string.Format(App2.ResourceStrings.akiz(), directoryPath, keywords, intValue, format);
        }

        //
        // Резюме:
        //     Метод для получения имени файла с максимальным значением, если в конце файла есть
        //     число
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        // Возврат:
        //     Возвращает имя файла
        public static string FindLatestName(string directoryPath, string keywords, string format)
        {
            return FindLatestEntry(directoryPath, keywords, format, out var _);
        }

        //
        // Резюме:
        //     Метод для получения имени файла с максимальным значением, если в конце файла есть
        //     число
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   number:
        //     Число в конце имени файла
        //
        // Возврат:
        //     Возвращает имя файла
        public static string FindLatestEntry(string directoryPath, string keywords, string format, out int number)
        {
            number = 0;
            using (new NamedMutexLock(directoryPath))
            {
                string[] array = new string[0];
                // A missing directory is reported as an empty name rather than an exception.
                // number stays 0.
                if (!Directory.Exists(directoryPath))
                {
                    return string.Empty;
                }

                string searchPattern = keywords + App2.ResourceStrings.akja() + format;
                array = Directory.GetFiles(directoryPath, searchPattern);
                // Directories are searched only when no file matches. This lets the same lookup
                // serve the numbered folders made by CreateNextDirectory, which passes an empty
                // format.
                if (array.Length == 0)
                {
                    array = Directory.GetDirectories(directoryPath, searchPattern);
                }

                if (array.Length == 0)
                {
                    return string.Empty;
                }

                PathComparer comparerSortString = new PathComparer(directoryPath, keywords, format);
                List<string> list = new List<string>(array);
                list.Sort(comparerSortString);
                // After the ascending numeric sort the last entry holds the highest number. The
                // list is known to be non-empty because of the check above.
                string text = list[list.Count - 1];
                // The same prefix length as in the comparer is used, so the returned number agrees
                // with the sort key.
                number = ParseSequenceNumber(text, directoryPath.Length, keywords);
                return text;
            }
        }

        //
        // Резюме:
        //     Метод для чтения файла с максимальным значением, если в конце файла есть число
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        // Возврат:
        //     Возвращает содержимое файла
        public static string FindLatestPath(string directoryPath, string keywords, string format)
        {
            return FindLatestEntryChecked(directoryPath, keywords, format, out var _);
        }

        //
        // Резюме:
        //     Метод для чтения файла с максимальным значением, если в конце файла есть число
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   number:
        //     Число в конце имени файла
        //
        // Возврат:
        //     Возвращает содержимое файла
        public static string FindLatestEntryChecked(string directoryPath, string keywords, string format, out int number)
        {
            // The lookup and the read run under one lock, so the file read is the one that was
            // found as the latest. When nothing is found, the empty path makes ReadText return an
            // empty string.
            using (new NamedMutexLock(directoryPath))
            {
                string path = FindLatestEntry(directoryPath, keywords, format, out number);
                return ReadText(path);
            }
        }

        //
        // Резюме:
        //     Получить путь к файлу со следующим порядковым номером в указанной директории
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        // Возврат:
        //     Полное имя файла
        private static string BuildNextFileName(string directoryPath, string keywords, string format)
        {
            // The last number is read and incremented inside the directory lock taken by the
            // callers, so two writers holding the same lock cannot get the same name.
            int outInt = GetLastSequence(directoryPath, keywords, format);
            outInt++;
            // Numbers up to 999 use one padding width and larger numbers the other, so names stay
            // aligned until the counter passes 999. For example, 999 is followed by 1000 in the
            // wider form.
            string precision = ((outInt <= 999) ? App2.ResourceStrings.akjb() : App2.ResourceStrings.akjc());
            return string.Format(App2.ResourceStrings.akjd() + precision + App2.ResourceStrings.akje(), directoryPath, keywords, outInt, format);
        }

        //
        // Резюме:
        //     Создать, в указанной директории, файл со следующим порядковым номером на конце
        //     и ключевым словом
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   valueString:
        //     Строка для записи в файл
        //
        // Возврат:
        //     Полное имя созданного файла
        public static string WriteTextToNextFile(string directoryPath, string keywords, string format, string valueString)
        {
            using (new NamedMutexLock(directoryPath))
            {
                // The directory is created before the next name is computed. Otherwise the lookup
                // would see no directory and the creation of the file would fail.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                string text = BuildNextFileName(directoryPath, keywords, format);
                // File.CreateText overwrites an existing file and writes UTF-8 without a byte
                // order mark.
                using (StreamWriter streamWriter = File.CreateText(text))
                {
                    streamWriter.Write(valueString);
                    return text;
                }
            }
        }

        //
        // Резюме:
        //     Создать, в указанной директории, файл со следующим порядковым номером на конце
        //     и ключевым словом
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   contents:
        //     Содержимое
        //
        // Возврат:
        //     Полное имя созданного файла
        public static string WriteBytesToNextFile(string directoryPath, string keywords, string format, byte[] contents)
        {
            using (new NamedMutexLock(directoryPath))
            {
                // Unlike WriteTextToNextFile, this does not create the directory, so the directory
                // must already exist.
                string path = BuildNextFileName(directoryPath, keywords, format);
                using (FileStream fileStream = File.Create(path))
                {
                    fileStream.Write(contents, 0, contents.Length);
                }

                return path;
            }
        }

        //
        // Резюме:
        //     генерирует инкрементные имена файлов
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     ключевое слово
        //
        //   format:
        //     формат
        //
        //   contents:
        //     содержимое файла
        //
        //   intValue:
        //     номер файла
        //
        // Возврат:
        //     полный путь к файлу
        public static string WriteBytesNumbered(string directoryPath, string keywords, string format, byte[] contents, int intValue)
        {
            using (new NamedMutexLock(directoryPath))
            {
                // Uses the same width rule as BuildNextFileName, so a number written here is found
                // again by CopyNumberedFile.
                string precision = ((intValue <= 999) ? App2.ResourceStrings.akjb() : App2.ResourceStrings.akjc());
                string path = string.Format(App2.ResourceStrings.akjd() + precision + App2.ResourceStrings.akje(), directoryPath, keywords, intValue, format);
                using (FileStream fileStream = File.Create(path))
                {
                    fileStream.Write(contents, 0, contents.Length);
                }

                return path;
            }
        }

        //
        // Резюме:
        //     генерирует инкрементное имя директории
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     ключевое слово
        //
        // Возврат:
        //     полный путь к директории
        public static string CreateNextDirectory(string directoryPath, string keywords)
        {
            using (new NamedMutexLock(directoryPath))
            {
                int num = GetLastSequence(directoryPath, keywords, string.Empty);
                // Numbered folders stop at 999. At that point no folder is created and an empty
                // string is returned.
                if (num >= 999)
                {
                    return string.Empty;
                }

                // num + 1 continues from the highest folder number. The first folder gets 1,
                // because a missing or empty directory yields 0.
                string text = string.Format(App2.ResourceStrings.akjf(), (object)directoryPath, (object)keywords, (object)(num + 1));
                Directory.CreateDirectory(text);
                return text;
            }
        }

        //
        // Резюме:
        //     Скопировать файл с максимальным значением в указанную директорию
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   destinationPath:
        //     Путь к директории назначения
        //
        // Возврат:
        //     Полное имя скопированного файла
        public static string CopyToNextName(string directoryPath, string keywords, string format, string destinationPath)
        {
            using (new NamedMutexLock(directoryPath, destinationPath))
            {
                // The highest existing number is copied, not a new one. With no match the number
                // is 0, and the copy then fails the lookups and returns empty.
                object intValue = GetLastSequence(directoryPath, keywords, format);
                return CopyNumberedFile(directoryPath, keywords, format, destinationPath, intValue);
            }
        }

        //
        // Резюме:
        //     Скопировать файл с заданным значением в указанную директорию
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   destinationPath:
        //     Путь к директории назначения
        //
        //   intValue:
        //     Номер файла
        //
        // Возврат:
        //     Полное имя скопированного файла
        public static string CopyNumberedFile(string directoryPath, string keywords, string format, string destinationPath, object intValue)
        {
            using (new NamedMutexLock(directoryPath, destinationPath))
            {
                // The 3-digit padded name is tried first and the 5-digit name second. This matches
                // the two widths BuildNextFileName produces for numbers up to 999 and above.
                string path = BuildNumberedName(directoryPath, keywords, format, intValue);
                if (!File.Exists(path))
                {
                    path = BuildPaddedName(directoryPath, keywords, format, intValue, 5);
                    if (!File.Exists(path))
                    {
                        // An empty result means no file with this number exists in either width.
                        // Nothing is created or copied in that case.
                        return string.Empty;
                    }
                }

                FileInfo fileInfo = new FileInfo(path);
                // The destination directory and the file name are joined by plain concatenation,
                // so destinationPath must already end with a separator.
                string text = destinationPath + fileInfo.Name;
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }

                // The destination name is compared case-insensitively, to match Windows paths.
                // When it is the same file as the source, the copy is skipped and the path is
                // still returned.
                if (string.Compare(text, path, ignoreCase: true) != 0)
                {
                    // File.Copy without overwrite throws if the target exists, so an existing copy
                    // is deleted first. The destination always ends up with the current source
                    // content.
                    if (File.Exists(text))
                    {
                        File.Delete(text);
                    }

                    File.Copy(path, text);
                }

                return text;
            }
        }

        //
        // Резюме:
        //     Метод для перемещения файла в специальную папку
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        //
        //   filePath:
        //     Имя файла относительно директории
        //
        // Возврат:
        //     Возвращает полное имя созданного файла
        public static string MoveToNextName(string directoryPath, string keywords, string format, string filePath)
        {
            using (new NamedMutexLock(directoryPath))
            {
                // filePath is relative to directoryPath and is joined by concatenation, so
                // directoryPath needs a trailing separator.
                filePath = directoryPath + filePath;
                string text = BuildNextFileName(directoryPath, keywords, format);
                try
                {
                    // Only a missing source is turned into an empty result. Other IO errors, such
                    // as an existing target or a locked file, propagate to the caller.
                    File.Move(filePath, text);
                    return text;
                }
                catch (FileNotFoundException)
                {
                    return string.Empty;
                }
            }
        }

        //
        // Резюме:
        //     Метод для копирования файла в специальную папку
        //
        // Параметры:
        //   directoryPath:
        //     путь к директории
        //
        //   keywords:
        //     ключевое слово
        //
        //   format:
        //     формат
        //
        //   filePath:
        //     имя файла относительно директории
        //
        // Возврат:
        //     Возвращает полное имя созданного файла
        public static string CopyToNextNameRaw(string directoryPath, string keywords, string format, string filePath)
        {
            using (new NamedMutexLock(directoryPath))
            {
                filePath = directoryPath + filePath;
                string text = BuildNextFileName(directoryPath, keywords, format);
                // File.Copy does not overwrite. If the computed name already exists, the exception
                // reaches the caller.
                File.Copy(filePath, text);
                return text;
            }
        }

        //
        // Резюме:
        //     Генерирует инкрементный файл в указанной директории
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   keywords:
        //     Ключевое слово
        //
        //   format:
        //     Формат
        public static string CreateNextEmptyFile(string directoryPath, string keywords, string format)
        {
            using (new NamedMutexLock(directoryPath))
            {
                string text = BuildNextFileName(directoryPath, keywords, format);
                using (File.Create(text))
                {
                }

                return text;
            }
        }

        //
        // Резюме:
        //     Добавить к пути завершающий разделитель
        //
        // Параметры:
        //   path:
        //     Путь к директории
        //
        // Возврат:
        //     Путь с завершающим разделителем
        public static string NormalizeDirectory(string path)
        {
            // Uses the default separator unless the path already contains the other form.
            string result = EnsureTrailingSeparator(path, addSlash: false);
            return result;
        }

        //
        // Резюме:
        //     Добавить к пути завершающий разделитель
        //
        // Параметры:
        //   path:
        //     Путь к директории
        //
        //   addSlash:
        //     Определяет какой слаг добалять обратный или прямой
        //
        // Возврат:
        //     Путь с завершающим разделителем
        public static string EnsureTrailingSeparator(string path, bool addSlash)
        {
            if (addSlash)
            {
                path = path.Replace(App2.ResourceStrings.aiad(), App2.ResourceStrings.agvh());
            }

            // Once the path contains the second separator form, that form is appended instead of
            // the default one. With addSlash it is always that form, after every default separator
            // has been converted.
            if (path.Contains(App2.ResourceStrings.agvh()) || addSlash)
            {
                if (!path.EndsWith(App2.ResourceStrings.agvh()))
                {
                    path += App2.ResourceStrings.agvh();
                }
            }
            else if (!path.EndsWith(App2.ResourceStrings.aiad()))
            {
                path += App2.ResourceStrings.aiad();
            }

            string result = path;
            return result;
        }

        //
        // Резюме:
        //     Возвращает список файлов по заданному пути
        //
        // Параметры:
        //   path:
        //     Путь к которому получить список файлов
        public static List<string> ListAllRelativePaths(string path)
        {
            List<string> result = CollectRelativePaths(path, string.Empty);
            return result;
        }

        //
        // Резюме:
        //     Возвращает список файлов
        //
        // Параметры:
        //   path:
        //     Путь к которому получить список файлов
        //
        //   subPath:
        //     Путь относительно path
        public static List<string> CollectRelativePaths(string path, string subPath)
        {
            List<string> list = new List<string>();
            string fullPath = System.IO.Path.Combine(path, subPath);
            // An inaccessible or missing folder throws and aborts the whole listing, because
            // nothing here catches the exception.
            string[] directories = Directory.GetDirectories(fullPath);
            // Subdirectories are walked before the files at each level. The list therefore holds
            // deeper entries first, and all entries are relative to the starting path.
            foreach (string directory in directories)
            {
                string fileName = System.IO.Path.GetFileName(directory);
                string childSubPath = System.IO.Path.Combine(subPath, fileName);
                List<string> collection = CollectRelativePaths(path, childSubPath);
                list.AddRange(collection);
            }

            string[] files = Directory.GetFiles(fullPath);
            foreach (string file in files)
            {
                string fileName2 = System.IO.Path.GetFileName(file);
                string item = System.IO.Path.Combine(subPath, fileName2);
                list.Add(item);
            }

            return list;
        }

        //
        // Резюме:
        //     Метод вычисления хэша файла
        //
        // Параметры:
        //   path:
        //     Путь к файлу
        public static string ComputeHashText(string path)
        {
            HashAlgorithm hashAlgorithm = new MD5CryptoServiceProvider();
            // The whole file is loaded into memory before hashing. Missing or locked files throw
            // to the caller.
            byte[] bytes = File.ReadAllBytes(path);
            // The 16-byte MD5 digest is decoded as UTF-16, giving 8 characters that may be
            // unprintable. The result is only comparable with other values from this method, not
            // with hex digests such as those from ComputeFileChecksum.
            byte[] bytes2 = hashAlgorithm.ComputeHash(bytes);
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
            string result = unicodeEncoding.GetString(bytes2);
            return result;
        }

        //
        // Резюме:
        //     Проверяет, является ли путь корректным, и преобразует его в корректный
        //
        // Параметры:
        //   directoryPath:
        //     Проверяемый путь
        //
        //   initialLength:
        //     Длина начального каталога
        //
        //   symbolCount:
        //     Число дополнительных символов
        //
        // Возврат:
        //     Исправленный путь, обрезанный так, чтобы общая длина не превышала 259 символов
        public static string TruncateForPath(string directoryPath, int initialLength, int symbolCount)
        {
            // Replacement happens before trimming, so the length limit applies to the sanitized
            // text, which is what will actually be used.
            string path = SanitizeFileName(directoryPath);
            string result = TrimToMaxPath(path, initialLength, symbolCount);
            return result;
        }

        //
        // Резюме:
        //     Заменяет недопустимые символы в строке
        //
        // Параметры:
        //   directoryPath:
        //     Проверяемая строка
        //
        // Возврат:
        //     Исправленная строка
        public static string SanitizeFileName(string directoryPath)
        {
            string replaceTo = App2.ResourceStrings.afbf();
            List<string> list = new List<string>();
            list.Add(App2.ResourceStrings.aiqe());
            list.Add(App2.ResourceStrings.aiad());
            list.Add(App2.ResourceStrings.afbp());
            list.Add(App2.ResourceStrings.ajrv());
            list.Add(App2.ResourceStrings.agvh());
            list.Add(App2.ResourceStrings.agcu());
            list.Add(App2.ResourceStrings.afps());
            list.Add(App2.ResourceStrings.aftg());
            list.Add(App2.ResourceStrings.aiix());
            list.Add(App2.ResourceStrings.agfu());
            list.Add(App2.ResourceStrings.agfv());
            list.Add(App2.ResourceStrings.agpx());
            list.Add(App2.ResourceStrings.akjg());
            list.Add(App2.ResourceStrings.afbi());
            list.Add(App2.ResourceStrings.afbn());
            list.Add(App2.ResourceStrings.agfc());
            list.Add(App2.ResourceStrings.agkq());
            list.Add(App2.ResourceStrings.afan());
            // The replacements run in list order over the whole string. Each listed string is
            // replaced everywhere, not just at the ends.
            foreach (string item in list)
            {
                directoryPath = directoryPath.Replace(item, replaceTo);
            }

            // Surrounding whitespace is removed only after the replacements, so a replacement that
            // lands at an edge is kept.
            directoryPath = directoryPath.Trim();
            string result = directoryPath;
            return result;
        }

        //
        // Резюме:
        //     Метод для проверки если путь не длиннее 259 символов
        //
        // Параметры:
        //   path:
        //     Путь
        //
        //   initialLength:
        //     Длина директории
        //
        //   symbolCount:
        //     Число дополнительных символов
        //
        // Возврат:
        //     Возвращает путь
        private static string TrimToMaxPath(string path, int initialLength, int symbolCount)
        {
            int num = 259;
            string result = path;
            // The sum of the parent length, the extra characters and this part is kept at or below
            // 259. For example, parent 200 + extra 10 + part 60 = 270 is over, so the part is cut
            // to 259 − 210 − 1 = 48 characters. The extra 1 leaves room for a separator.
            if (initialLength + symbolCount + path.Length > num)
            {
                int num2 = num - (initialLength + symbolCount) - 1;
                // Parts already short enough are returned as they are, even when the total is over
                // because of the other lengths.
                if (path.Length > num2)
                {
                    result = path.Substring(0, num2);
                }
            }

            return result;
        }

        //
        // Резюме:
        //     Создать в указанной директории пустой файл с уникальным именем
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        // Возврат:
        //     Полное имя созданного файла
        public static string CreateTempFileName(string directoryPath)
        {
            string result = CreateUniqueFile(directoryPath, string.Empty, App2.ResourceStrings.afav());
            return result;
        }

        //
        // Резюме:
        //     Генерирует имена файлов
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   name:
        //     Имя
        //
        //   format:
        //     Формат
        //
        // Возврат:
        //     Полный путь к файлу
        public static string CreateUniqueFile(string directoryPath, string name, string format = "")
        {
            using (new NamedMutexLock(directoryPath))
            {
                DirectoryHelper.EnsureDirectory(directoryPath);
                string text = string.Empty;
                // A fresh GUID is drawn until the composed name does not exist. The file is then
                // created while the lock is still held, so the name is reserved before the lock is
                // released.
                while (true)
                {
                    Guid guid = Guid.NewGuid();
                    text = System.IO.Path.Combine(directoryPath, guid.ToString());
                    if (!TextHelper.IsNullOrBlank(format))
                    {
                        // The format is wrapped in the same string on both sides and placed
                        // between the GUID and the name. It is left out entirely when it is null
                        // or blank.
                        text = text + App2.ResourceStrings.afbf() + format + App2.ResourceStrings.afbf();
                    }

                    if (!TextHelper.IsNullOrBlank(name))
                    {
                        text += name;
                    }

                    if (!File.Exists(text))
                    {
                        break;
                    }
                }

                using (File.Create(text))
                {
                }

                return text;
            }
        }

        //
        // Резюме:
        //     Создаёт пустой файл во временной директории
        public static string GetTempFilePath()
        {
            string tempPath = System.IO.Path.GetTempPath();
            string result = CreateUniqueFile(tempPath, App2.ResourceStrings.akjh());
            return result;
        }

        //
        // Резюме:
        //     Создать пустой файл с уникальным именем в указанной директории
        //
        // Параметры:
        //   path:
        //     Путь к директории
        //
        // Возврат:
        //     Полное имя созданного файла
        public static string CreateTempFile(string path)
        {
            string result = CreateUniqueFile(path, App2.ResourceStrings.akjh());
            return result;
        }

        //
        // Резюме:
        //     Создать, в указанной директории, файл
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   extensionName:
        //     Расширение
        //
        // Возврат:
        //     Полное имя созданного файла
        public static string CreateTempFileIn(string directoryPath, string extensionName)
        {
            using (new NamedMutexLock(directoryPath))
            {
                string path = CreateDatedUniquePath(directoryPath, extensionName);
                using (File.Create(path))
                {
                }

                return path;
            }
        }

        //
        // Резюме:
        //     Получить путь к файлу с уникальным именем в директории, создаваемой по текущей
        //     дате внутри указанной директории
        //
        // Параметры:
        //   directoryPath:
        //     Путь к директории
        //
        //   extensionName:
        //     Расширение
        //
        // Возврат:
        //     Полное имя файла
        public static string CreateDatedUniquePath(string directoryPath, string extensionName)
        {
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // One timestamp is read once and reused for all three folder levels. A run that
            // crosses a date boundary therefore cannot mix levels from two different moments.
            DateTime now = DateTime.Now;
            directoryPath = System.IO.Path.Combine(directoryPath, now.ToString(App2.ResourceStrings.ajsd()));
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            directoryPath = System.IO.Path.Combine(directoryPath, now.ToString(App2.ResourceStrings.airk()));
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            directoryPath = System.IO.Path.Combine(directoryPath, now.ToString(App2.ResourceStrings.aggd()));
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            string text = string.Empty;
            // Only the name is chosen here. The file is not created, so the name is reserved only
            // if the caller creates it under a lock, as CreateTempFileIn does.
            do
            {
                Guid guid = Guid.NewGuid();
                text = guid.ToString();
                // extensionName is appended as given, so it must carry its own leading dot if one
                // is wanted.
                if (!string.IsNullOrEmpty(extensionName))
                {
                    text += extensionName;
                }

                text = System.IO.Path.Combine(directoryPath, text);
            }
            while (File.Exists(text));

            string result = text;
            return result;
        }

        //
        // Резюме:
        //     Метод который вычисляет хеш файла
        //
        // Параметры:
        //   urlString:
        public static string ComputeFileChecksum(string urlString)
        {
            string text = string.Empty;
            try
            {
                // The argument must be an absolute URI or a rooted local path that Uri accepts.
                // LocalPath turns a file URI into an ordinary path.
                Uri uri = new Uri(urlString);
                urlString = uri.LocalPath;
                // HashAlgorithm.Create returns an algorithm chosen by name. If the name is not
                // recognised the result is null, and the exception this causes is caught below.
                using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create(App2.ResourceStrings.agdz()))
                using (FileStream inputStream = new FileStream(urlString, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] buff = hashAlgorithm.ComputeHash(inputStream);
                    // BitConverter output is uppercase hex pairs separated by dashes. Any failure,
                    // such as a bad URI, a missing file or an unknown algorithm name, is only
                    // written to the debug output and yields an empty string.
                    text = BitConverter.ToString(buff);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }

            string result = text;
            return result;
        }

        //
        // Резюме:
        //     Сравнение числовых версий
        //
        // Параметры:
        //   needVersion:
        //     Сверяемая версия
        //
        //   currentVersion:
        //     Текущая версия
        //
        // Возврат:
        //     Результат сравнения
        public static bool IsVersionGreater(string needVersion, string currentVersion)
        {
            bool result = false;
            try
            {
                // Parse failures, including null, empty and non-numeric parts, all fall into the
                // catch and give false.
                Version version = new Version(needVersion);
                Version version2 = new Version(currentVersion);
                // Version treats missing parts as smaller than zero. For example, "1.0.0" is
                // greater than "1.0", so those two compare as 1.
                result = version.CompareTo(version2) > 0;
            }
            catch
            {
            }

            return result;
        }

        //
        // Резюме:
        //     Метод для сравнения числовых версий
        //
        // Параметры:
        //   firstVersion:
        //     Первая версия
        //
        //   secondVersion:
        //     Вторая версия
        //
        // Возврат:
        //     0 - равны 1 - первая больше второй -1 - вторая больше первой
        public static int CompareVersions(string firstVersion, string secondVersion)
        {
            int result;
            // Identical strings are equal without being parsed, so even two identical unparsable
            // strings return 0.
            if (firstVersion == secondVersion)
            {
                result = 0;
            }
            else
            {
                // When either string cannot be parsed, IsVersionGreater returns false, so
                // different strings that cannot be parsed give -1 in both argument orders.
                result = (IsVersionGreater(firstVersion, secondVersion) ? 1 : (-1));
            }

            return result;
        }

        //
        // Резюме:
        //     Метод для проверки расширения по списку известных расширений
        //
        // Параметры:
        //   extension:
        //     Расширение файла
        //
        // Возврат:
        //     Возвращает true если расширение входит в список
        public static bool IsTextExtension(string extension)
        {
            if (extension.StartsWith(App2.ResourceStrings.afps()))
            {
                // Replace removes every occurrence of the prefix string, not only the leading one.
                extension = extension.Replace(App2.ResourceStrings.afps(), App2.ResourceStrings.afav());
            }

            // ToLower uses the current culture, so comparisons in some cultures can differ from
            // the invariant ones.
            string text = extension.ToLower();
            bool result = text == App2.ResourceStrings.akji()
                || text == App2.ResourceStrings.akjj()
                || text == App2.ResourceStrings.akjk()
                || text == App2.ResourceStrings.akjl()
                || text == App2.ResourceStrings.akjm()
                || text == App2.ResourceStrings.akjn()
                || text == App2.ResourceStrings.akjo()
                || text == App2.ResourceStrings.akjp()
                || text == App2.ResourceStrings.akjq()
                || text == App2.ResourceStrings.akjr()
                || text == App2.ResourceStrings.akjs()
                || text == App2.ResourceStrings.akjt()
                || text == App2.ResourceStrings.akju()
                || text == App2.ResourceStrings.akjv()
                || text == App2.ResourceStrings.akjw()
                || text == App2.ResourceStrings.akjx();
            return result;
        }

        //
        // Резюме:
        //     Метод для проверки расширения по списку известных расширений
        //
        // Параметры:
        //   extension:
        //     Расширение файла
        //
        // Возврат:
        //     Возвращает true если расширение входит в список
        public static bool IsKeywordName(string extension)
        {
            if (extension.StartsWith(App2.ResourceStrings.afps()))
            {
                extension = extension.Replace(App2.ResourceStrings.afps(), App2.ResourceStrings.afav());
            }

            bool result = false;
            // Each comparison ignores case, so no lower-casing is needed here, unlike
            // IsTextExtension.
            if ((string.Compare(extension, App2.ResourceStrings.akjy(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akjz(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akka(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkb(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkc(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkd(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.afqb(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akke(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkf(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkg(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkh(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akki(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkj(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkk(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkl(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkm(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkn(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akko(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkp(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akkq(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkr(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akks(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkt(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akku(), ignoreCase: true) == 0)
                || (string.Compare(extension, App2.ResourceStrings.akkv(), ignoreCase: true) == 0
                || string.Compare(extension, App2.ResourceStrings.akjr(), ignoreCase: true) == 0)
                || string.Compare(extension, App2.ResourceStrings.akkw(), ignoreCase: true) == 0)
            {
                result = true;
            }

            return result;
        }

        //
        // Резюме:
        //     Метод для получения расширения по строке типа
        //
        // Параметры:
        //   filename:
        //     Строка типа
        //
        // Возврат:
        //     Расширение или пустая строка, если тип не распознан
        public static string GetLanguageFromName(string filename)
        {
            string extension = string.Empty;
            // Null or empty input returns an empty string. So does input that matches no branch.
            if (!string.IsNullOrEmpty(filename))
            {
                filename = filename.ToLower();
                // Matching is by substring on the lower-cased text, and the first branch that
                // matches wins. More specific type strings must stay above any shorter ones they
                // contain.
                if (filename.IndexOf(App2.ResourceStrings.aicm()) > -1)
                {
                    extension = App2.ResourceStrings.akjn();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akkx()) > -1)
                {
                    extension = App2.ResourceStrings.akjn();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aick()) > -1)
                {
                    extension = App2.ResourceStrings.akjm();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akky()) > -1)
                {
                    extension = App2.ResourceStrings.akjj();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aici()) > -1)
                {
                    extension = App2.ResourceStrings.akjp();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akkz()) > -1)
                {
                    extension = App2.ResourceStrings.akjp();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akla()) > -1)
                {
                    extension = App2.ResourceStrings.akjt();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aijj()) > -1)
                {
                    extension = App2.ResourceStrings.aklb();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklc()) > -1)
                {
                    extension = App2.ResourceStrings.akld();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akle()) > -1)
                {
                    extension = App2.ResourceStrings.aklf();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklg()) > -1)
                {
                    extension = App2.ResourceStrings.aklg();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklh()) > -1)
                {
                    extension = App2.ResourceStrings.akli();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklj()) > -1)
                {
                    extension = App2.ResourceStrings.aklk();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akll()) > -1)
                {
                    extension = App2.ResourceStrings.aklm();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akln()) > -1)
                {
                    extension = App2.ResourceStrings.aklo();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklp()) > -1)
                {
                    extension = App2.ResourceStrings.aklq();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklr()) > -1)
                {
                    extension = App2.ResourceStrings.akls();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklt()) > -1)
                {
                    extension = App2.ResourceStrings.aklg();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklu()) > -1)
                {
                    extension = App2.ResourceStrings.aklv();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aklw()) > -1)
                {
                    extension = App2.ResourceStrings.aklx();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akly()) > -1)
                {
                    extension = App2.ResourceStrings.aklz();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akma()) > -1)
                {
                    extension = App2.ResourceStrings.akmb();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmc()) > -1)
                {
                    extension = App2.ResourceStrings.akmd();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akme()) > -1)
                {
                    extension = App2.ResourceStrings.akmf();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmg()) > -1)
                {
                    extension = App2.ResourceStrings.akmh();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmi()) > -1)
                {
                    extension = App2.ResourceStrings.akmj();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmk()) > -1)
                {
                    extension = App2.ResourceStrings.akml();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmm()) > -1)
                {
                    extension = App2.ResourceStrings.akmn();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmo()) > -1)
                {
                    extension = App2.ResourceStrings.akmp();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmq()) > -1)
                {
                    extension = App2.ResourceStrings.akjv();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmr()) > -1)
                {
                    extension = App2.ResourceStrings.akms();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmt()) > -1)
                {
                    extension = App2.ResourceStrings.akmu();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmv()) > -1)
                {
                    extension = App2.ResourceStrings.akmu();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmw()) > -1)
                {
                    extension = App2.ResourceStrings.akmu();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmx()) > -1)
                {
                    extension = App2.ResourceStrings.ahui();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akmy()) > -1)
                {
                    extension = App2.ResourceStrings.akmz();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akna()) > -1)
                {
                    extension = App2.ResourceStrings.aknb();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknc()) > -1)
                {
                    extension = App2.ResourceStrings.aknd();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akne()) > -1)
                {
                    extension = App2.ResourceStrings.aknf();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aijn()) > -1)
                {
                    extension = App2.ResourceStrings.afqd();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akng()) > -1)
                {
                    extension = App2.ResourceStrings.aknh();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akni()) > -1)
                {
                    extension = App2.ResourceStrings.aknj();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aijd()) > -1)
                {
                    extension = App2.ResourceStrings.akkb();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aije()) > -1)
                {
                    extension = App2.ResourceStrings.afqb();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknk()) > -1)
                {
                    extension = App2.ResourceStrings.aknl();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknm()) > -1)
                {
                    extension = App2.ResourceStrings.aknn();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akno()) > -1)
                {
                    extension = App2.ResourceStrings.aknp();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknq()) > -1)
                {
                    extension = App2.ResourceStrings.aknr();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akns()) > -1)
                {
                    extension = App2.ResourceStrings.aknt();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknu()) > -1)
                {
                    extension = App2.ResourceStrings.aknv();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknw()) > -1)
                {
                    extension = App2.ResourceStrings.aknx();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aijm()) > -1)
                {
                    extension = App2.ResourceStrings.akls();
                }
                else if (filename.IndexOf(App2.ResourceStrings.akny()) > -1)
                {
                    extension = App2.ResourceStrings.akkm();
                }
                else if (filename.IndexOf(App2.ResourceStrings.aknz()) > -1)
                {
                    extension = App2.ResourceStrings.akoa();
                }
            }

            return extension;
        }

        //
        // Резюме:
        //     Метод определения mime-типа файла по расширению
        //
        // Параметры:
        //   filepath:
        //     полный путь к файлу
        //
        //   defaultMimeType:
        //     тип, возвращаемый для пустого пути
        //
        // Возврат:
        //     строку mime-типа
        static public string GetMimeOrDefault(string filepath, string defaultMimeType = "")
        {
            // Only a null or blank path returns defaultMimeType.
            if (TextHelper.IsNullOrBlank(filepath))
            {
                return defaultMimeType;
            }

            FileInfo TheFile = new FileInfo(filepath);
            // FileInfo.Extension includes the leading dot, which GetMimeFromExtension strips. A
            // path with no extension gives an empty string, which is treated as blank there.
            string sExtension = TheFile.Extension.ToLower();

            return GetMimeFromExtension(sExtension, App2.ResourceStrings.afav());
        }

        //
        // Резюме:
        //     Метод определения mime-типа файла по расширению
        //
        // Параметры:
        //   path:
        //     расширение
        //
        //   defaultMimeType:
        //     тип, возвращаемый для пустого расширения
        //
        // Возврат:
        //     строку mime-типа
        static public string GetMimeFromExtension(string path, string defaultMimeType = "")
        {
            if (TextHelper.IsNullOrBlank(path))
            {
                return defaultMimeType;
            }

            // Any leading dots and surrounding spaces are removed, so ".TXT", "txt" and " .txt"
            // are all looked up the same way.
            string extension = path.TrimStart('.').Trim().ToLower();
            if (extension == App2.ResourceStrings.akjj())
            {
                return App2.ResourceStrings.akky();
            }

            if (extension == App2.ResourceStrings.aknn())
            {
                return App2.ResourceStrings.aknm();
            }

            if (extension == App2.ResourceStrings.akjm())
            {
                return App2.ResourceStrings.aick();
            }

            if (extension == App2.ResourceStrings.aklb())
            {
                return App2.ResourceStrings.aijj();
            }

            if (extension == App2.ResourceStrings.akjn())
            {
                return App2.ResourceStrings.aicm();
            }

            if (extension == App2.ResourceStrings.aklv())
            {
                return App2.ResourceStrings.aklu();
            }

            if (extension == App2.ResourceStrings.akjp())
            {
                return App2.ResourceStrings.aici();
            }

            if (extension == App2.ResourceStrings.akob())
            {
                return App2.ResourceStrings.akog();
            }

            if (extension == App2.ResourceStrings.akoc())
            {
                return App2.ResourceStrings.akoh();
            }

            if (extension == App2.ResourceStrings.ajjm())
            {
                return App2.ResourceStrings.akoi();
            }

            if (extension == App2.ResourceStrings.akjr())
            {
                return App2.ResourceStrings.aiil();
            }

            if (extension == App2.ResourceStrings.aknj())
            {
                return App2.ResourceStrings.akni();
            }

            if (extension == App2.ResourceStrings.afqd())
            {
                return App2.ResourceStrings.aijn();
            }

            if (extension == App2.ResourceStrings.akjt())
            {
                return App2.ResourceStrings.akla();
            }

            if (extension == App2.ResourceStrings.akmu())
            {
                return App2.ResourceStrings.akmt();
            }

            if (extension == App2.ResourceStrings.akmd())
            {
                return App2.ResourceStrings.akmc();
            }

            if (extension == App2.ResourceStrings.aklx())
            {
                return App2.ResourceStrings.aklw();
            }

            if (extension == App2.ResourceStrings.ahxs())
            {
                return App2.ResourceStrings.akly();
            }

            if (extension == App2.ResourceStrings.akod())
            {
                return App2.ResourceStrings.aika();
            }

            if (extension == App2.ResourceStrings.akld())
            {
                return App2.ResourceStrings.aklc();
            }

            if (extension == App2.ResourceStrings.akoe())
            {
                return App2.ResourceStrings.akof();
            }

            // Every extension that is not listed gets the same fallback type, never an empty
            // string.
            return App2.ResourceStrings.akoj();
        }

        //
        // Резюме:
        //     Метод для определения content-type по содержимому
        //
        // Параметры:
        //   data:
        //     Начальные байты содержимого
        public static string DetectMimeType(byte[] data)
        {
            string result = string.Empty;
            try
            {
                // At most 256 bytes are offered for detection. When data is null the size is still
                // 256 and the buffer pointer is null.
                uint size = data == null ? 256u : (uint)Math.Min(256, data.Length);
                // The returned status is not checked. If no string comes back, ppwzMimeOut stays
                // 0, and PtrToStringUni on a zero pointer returns null, so the method can return
                // null as well as a type or an empty string.
                FindMimeFromData(0, null, data, size, null, 0u, out var ppwzMimeOut, 0u);
                IntPtr ptr = ppwzMimeOut;
                result = Marshal.PtrToStringUni(ptr);
                // The type string is allocated by the callee with the COM task allocator, so it
                // must be released with FreeCoTaskMem once it has been copied into a managed
                // string.
                Marshal.FreeCoTaskMem(ptr);
            }
            catch (Exception)
            {
            }

            return result;
        }

        //
        // Резюме:
        //     Внутренний класс расширенного сравнения строк
        private class PathComparer : IComparer<string>
        {
            private string keywords;

            private string format;

            private string directoryPath;

            //
            // Резюме:
            //     Инициализация
            internal PathComparer(string directoryPath, string keywords, string format)
            {
                this.directoryPath = directoryPath;
                this.keywords = keywords;
                this.format = format;
            }

            //
            // Резюме:
            //     Метод сравнения элементов
            public int Compare(string x, string y)
            {
                // Both names are reduced to their trailing sequence number, so ordering is
                // numeric, not alphabetical. For example, "…10" sorts after "…9". Names whose
                // number cannot be parsed count as 0 and sort first.
                int num = ParseSequenceNumber(x, directoryPath.Length, keywords);
                int num2 = ParseSequenceNumber(y, directoryPath.Length, keywords);
                int result;
                // Equal numbers compare as 0. List.Sort is not stable, so among entries with the
                // same number (for example the same number padded to 3 and to 5 digits) the one
                // that ends up last is not defined.
                if (num == num2)
                {
                    result = 0;
                }
                else
                {
                    result = ((num > num2) ? 1 : (-1));
                }

                return result;
            }
        }
    }
}
