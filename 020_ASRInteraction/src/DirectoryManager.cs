/*
 * Manages scratch directories under a "TranscriberWord" folder in the system temp path. Each read
 * of DirectoryManager.TmpDir creates a new GUID-named subdirectory wrapped in a TmpDirectory.
 * GetNewTmpFile hands out unique file paths inside it, and Dispose empties it through
 * DirRecursiveDelete. DirectoryManager.Clean empties the whole root the same way, through a
 * TempDirectoryCleaner whose constructor does the work. Deletion failures are logged, not thrown,
 * and the directory passed to the delete stays on disk, emptied.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using LogLib;

namespace ASRInteraction
{
    /// <summary>
    /// Директории с данными
    /// </summary>
    public class TmpDirectory: IDisposable
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger();
        private readonly string _tmpDir;

        /// <summary>
        /// Конструктор
        /// </summary>
        public TmpDirectory(string tmpDir)
        {
            _tmpDir = tmpDir;
            // CreateDirectory also creates missing parents, so the shared root appears on first
            // use.
            if (!Directory.Exists(_tmpDir))
            {
                Directory.CreateDirectory(_tmpDir);
            }
        }

        /// <summary>
        /// Получить имя временного файла
        /// </summary>
        public string GetNewTmpFile(string extention)
        {
            // The directory is checked again because Clean can remove an empty subdirectory after
            // this object was built.
            if (!Directory.Exists(_tmpDir))
            {
                Directory.CreateDirectory(_tmpDir);
            }
            var file = System.IO.Path.Combine(_tmpDir, Guid.NewGuid().ToString());
            // Only a path is built and no file is created. Extension "wav" gives <dir>\<guid>.wav,
            // because ChangeExtension adds the dot. A null extension leaves the bare GUID name.
            return System.IO.Path.ChangeExtension(file, extention);
        }

        /// <summary>
        /// Путь к временной директории
        /// </summary>
        public string Path
        {
            get { return _tmpDir; }
        }

        public void Dispose()
        {
            try
            {
                // Removes the files and subdirectories, but the directory itself remains.
                DirRecursiveDelete.Delete(_tmpDir, true);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Can't clean tmp dir: {0} {1}", ex.Message, ex.StackTrace);
            }
        }
    }

    public class TempDirectoryCleaner
    {
        private ILog Logger = LogLib.Logger.GetLogger();

        public TempDirectoryCleaner(string Tmp)
        {
            try
            {
                Logger.Debug("Clean TMP dir...");
                // The cleaning runs inside the constructor, so creating the object is the whole
                // operation.
                DirRecursiveDelete.Delete(Tmp, true);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Can't clean tmp root  {0} {1}", ex.Message, ex.StackTrace);
            }
        }
    }


    public class DirectoryManager
    {
        static private readonly string AppTmpDir = Path.Combine(Path.GetTempPath(), "TranscriberWord");

        public static void Clean()
        {
            new TempDirectoryCleaner(AppTmpDir);
        }

        /// <summary>
        /// Создает новую директорию временного файла и возвращает ее
        /// </summary>
        public static TmpDirectory TmpDir
        {
            get
            {
                // Every read makes a new directory, so callers should keep the returned object and
                // dispose it once.
                return new TmpDirectory(Path.Combine(AppTmpDir, Guid.NewGuid().ToString()));
            }
        }
    }

    public class DirRecursiveDelete
    {
        /// <summary>
        /// Рекурсивное удаление файлов в директории
        /// </summary>
        public static void Delete(string dir, bool recursive)
        {
            // Проверка существования
            if (!Directory.Exists(dir))
                return;
            // Получение списка подкаталогов
            var dirs = Directory.GetDirectories(dir);
            // Each pass handles one subdirectory. The recursion at the inner foreach reaches all
            // of them, and a directory already removed is skipped by the Exists check.
            for (int i = 0; i < dirs.Length; i++ )
            {
                var files = Directory.GetFiles(dirs[i]);
                // Root files are deleted on the first pass, so the list is empty on later passes.
                var list = Directory.GetFiles(dir).ToList();
                // Удаление файлов
                foreach (var s in list)
                {
                    File.Delete(s);
                }
                // With recursive false, subdirectory files stay, so the Directory.Delete below
                // fails on a non-empty folder and is swallowed.
                if (recursive)
                {
                    foreach (var p in files)
                    {
                        File.Delete(p);
                    }
                    foreach (var d in dirs)
                    {
                        Delete(d, recursive);
                    }
                }
                // И каталогов
                try
                {
                    // The non-recursive delete throws if anything is left inside. The exception is
                    // ignored so the remaining subdirectories are still processed.
                    Directory.Delete(dirs[i]);
                }
                catch (Exception)
                {
                }
            }
            // Удаление файлов в самой директории
            var rootFiles = Directory.GetFiles(dir);
            // With no subdirectories the loop never runs, and only this step deletes anything.
            foreach (var f in rootFiles)
            {
                File.Delete(f);
            }
        }
    }
}
