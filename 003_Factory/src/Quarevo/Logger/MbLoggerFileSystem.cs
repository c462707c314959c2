/*
 * Writes log lines to a set of rotating files on disk, behind an abstract write interface.
 * MbRotatingFileOnDisk keeps the current file open between writes and checks its size before each
 * write. Once the limit is reached, it closes the file, shifts the numbered copies up by one and
 * deletes the current file, so the next open starts an empty one. Every setter closes the open
 * stream so the next write reopens it under the new settings. File-system errors are caught and
 * ignored, and the message is then lost.
 */
using System;
using System.IO;
using System.Text;

namespace Quarevo.Logger
{
    /// <summary>
    /// Base class for defining the way the logging system will output the data.
    /// </summary>
    public abstract class MbLoggerFileSystem
    {
        /// <summary>
        /// Write the message.
        /// </summary>
        /// <param name="pMsg"> Message to write.</param>
        public abstract void write(string pMsg);
        /// <summary>
        /// Change the name where the logs messages will be written into the file.
        /// </summary>
        /// <param name="pBaseName">File base name.</param>
        /// <returns></returns>
        public abstract bool setLogFileBaseName(string pBaseName);

        protected MbLoggerFileSystem()
        { }
    }

    /// <summary>
    /// This class write the messages into files, it is possible to change the maximal size of file and the number of files.
    /// Log files may have multiple names : 
    ///     Current log file is named by default  : <name>.<ext>
    ///     Former log files begin by             : <name>.<ext>.<id> where id = 1, 2, 3... and MaxFiles
    /// The current log file has no id, future logs are written into it until it reaches its capacity.
    /// Each time the current log file reaches its maxsize, it is copied and each log file previously following is copied in a cascade way. 
    /// </summary>
    public class MbRotatingFileOnDisk : MbLoggerFileSystem
    {
        /// <summary>
        /// Append stream for the current file; null until getFile opens it and again after
        /// closeFile.
        /// </summary>
        protected FileStream mFile;
        /// <summary>
        /// Size threshold in bytes, compared with the stream length before each write.
        /// </summary>
        protected int        mMaxLogFileSize;
        /// <summary>
        /// Total number of files kept, the current one included.
        /// </summary>
        protected int        mMaxLogFile;
        protected string     mLogFileDirectory;
        protected string     mLogFileName;
        protected string     mLogFileExt;

        /// <summary>
        /// Default builder for the file system.
        /// </summary>
        public MbRotatingFileOnDisk()
            : this(MbConstants.C_LOG_FOLDER, MbConstants.C_LOG_NAME, MbConstants.C_LOG_EXTENSION,
                    MbConstants.C_MAX_LOG_FILES, MbConstants.C_LOG_FILE_MAX_SIZE)
        {
        }

        public MbRotatingFileOnDisk(string pDirectory, string pFileName, string pFileExtension, int pMaxFiles, int pMaxFileSize)
        {
            // Non-positive limits fall back to the defaults, so there is always at least one file
            // and a positive size limit.
            if (pMaxFiles <= 0)     pMaxFiles = MbConstants.C_MAX_LOG_FILES;
            if (pMaxFileSize <= 0)  pMaxFileSize = MbConstants.C_LOG_FILE_MAX_SIZE;

            // no check done on validity of strings provided
            mLogFileName        = pFileName;
            mLogFileExt         = pFileExtension;
            mLogFileDirectory   = pDirectory;
            mMaxLogFile         = pMaxFiles;
            mMaxLogFileSize     = pMaxFileSize;

            mFile               = null;
        }

        /// <summary>
        /// Closes the stream if the object is finalized while a file is still open.
        /// </summary>
        ~MbRotatingFileOnDisk()
        {
            closeFile();
        }
        
        /// <summary>
        /// Index 0 is the current file; with directory "logs", name "app" and extension ".log",
        /// index 2 gives logs/app.log.2. The extension is appended as it is, so it must include its
        /// dot.
        /// </summary>
        protected string getFilename(int pIndex )
        {
            string lFilename = mLogFileDirectory + Path.DirectorySeparatorChar + mLogFileName + mLogFileExt;
            if (pIndex > 0)
            {
                lFilename = lFilename + "." + pIndex;
            }
            return lFilename;
        }
        protected string getFilename()
        {
            return getFilename(0);
        }

        /// <summary>
        /// The size test runs before the new line is added, so a file can grow past the limit by
        /// one message. getSize also opens the file if it is closed.
        /// </summary>
        public override void write(string pData)
        {
            // Shift the files when the current one is full
            if (getSize() >= mMaxLogFileSize)
            {
                // invalidate current file
                closeFile();

                // Walks from the oldest slot down, so each file is copied before it is
                // overwritten. With mMaxLogFile = 3, i = 2 copies .1 onto .2 and i = 1 copies the
                // current file onto .1, so the old .2 drops out. With one file the loop does
                // nothing and the current file is only deleted.
                for (int i = mMaxLogFile-1; i>0 ; i--)
                {
                    // 1. delete the oldest element and move backward
                    // 2. move current file into old
                    
                    string lOldFile = getFilename(i-1);
                    // When slot i-1 does not exist, slot i keeps its old content.
                    if (File.Exists(lOldFile))
                    {
                        string lNewFile = getFilename(i);
                        try
                        {
                            // The target is deleted first because File.Copy without the overwrite
                            // flag fails when the destination exists.
                            File.Delete(lNewFile);
                        }
                        catch (Exception)
                        {
                            // not important (skip if error)
                        }
                        try
                        {
                            File.Copy(lOldFile, lNewFile);
                        }
                        catch (Exception)
                        {
                            //  not important (skip if error)
                        }
                    }
                }

                // delete current file
                try
                {
                    // Once the current file is gone, the next getFile creates an empty one.
                    File.Delete(getFilename());
                }
                catch (Exception)
                {
                    // not important (skip if error)
                }
            }

            // write to file
            FileStream lFile = getFile();
            if (lFile != null)
            {
                try
                {
                    // GetBytes never adds the byte order mark, even with the encoder built to
                    // allow it, so each line is plain UTF-8 followed by the platform newline.
                    Byte[] lData = new UTF8Encoding(true).GetBytes(pData + Environment.NewLine);
                    lFile.Write(lData, 0, lData.Length);
                    // Pushes each line out of the stream buffer at once, so readers sharing the
                    // file see it without waiting.
                    lFile.Flush();
                }
                catch (Exception)
                {
                    // not important (skip if error)
                }
            }
        }

        /// <summary>
        /// Returns 0 when the file cannot be opened, so write does not rotate in that case.
        /// </summary>
        public long getSize()
        {
            FileStream lFile = getFile();
            if( lFile == null )
            {
                return 0;
            }
            return lFile.Length;
        }

        /// <summary>
        /// Like the other setters, it rejects invalid input and closes the stream; the new value
        /// applies when the next write reopens the file and checks its size.
        /// </summary>
        public bool setMaxLogFile(int pSize)
        {
            if (pSize > 0)
            {
                mMaxLogFile = pSize;
                closeFile();
                return true;
            }
            return false;
        }

        public bool setMaxLogFileSize(int pSize)
        {
            if (pSize > 0)
            {
                mMaxLogFileSize = pSize;
                closeFile();
                return true;
            }
            return false;
        }

        public bool setLogFileDirectory(string pDir)
        {
            if (pDir.Length != 0)
            {
                mLogFileDirectory = pDir;
                closeFile();
                return true;
            }
            return false;
        }

        public bool setLogFileExtension(string pExt)
        {
            if (pExt.Length != 0)
            {
                mLogFileExt = pExt;
                closeFile();
                return true;
            }
            return false;
        }

        public override bool setLogFileBaseName(string pName)
        {
            if (pName.Length != 0)
            {
                mLogFileName = pName;
                closeFile();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the file lazily and caches the stream, creating the directory if it is missing.
        /// FileMode.Append creates the file when needed and writes at its end, and
        /// FileShare.ReadWrite lets others read or write it while it is open. On failure mFile
        /// stays null and write skips the line.
        /// </summary>
        protected FileStream getFile()
        {
            if (mFile != null)
            {
                return mFile;
            }
            try
            {
                // If directory doesn't exists, create it
                if( !Directory.Exists(mLogFileDirectory) )
                {
                    Directory.CreateDirectory(mLogFileDirectory);
                }
                mFile = File.Open(getFilename(), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            }
            catch (Exception)
            {
                // not important (skip if error)
            }
            return mFile;
        }

        protected void closeFile()
        {
            if (mFile != null)
            {
                try
                {
                    mFile.Close();
                }
                catch (Exception)
                {
                    // not important (skip if error)
                }
                // Cleared even when Close throws, so the next getFile tries a fresh open.
                mFile = null;
            }
        }
    }
}
