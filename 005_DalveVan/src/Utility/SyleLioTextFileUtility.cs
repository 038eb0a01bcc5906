using System;
using System.IO;
using System.Web;

namespace DalveVan.Utility
{
    /// <summary>
    /// Reads files to and from the web server.
    /// </summary>
    public static class SyleLioTextFileUtility
    {
        /// <summary>
        /// To read a static file from disk.
        /// </summary>
        /// <param name="path">Path requires the complete path with the file name. </param>
        /// <returns>string containing file.</returns>
        public static string ReadTextFile(string path)
        {
            string textIn = string.Empty;

            try
            {
                if (!File.Exists(path)) File.WriteAllText(path, string.Empty);

                #region Text File Read
                // Read the metadata and keys fom a text file.

                using (StreamReader rdr = new StreamReader(path))
                {
                    textIn = rdr.ReadToEnd();
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return textIn;
        }

        /// <summary>
        /// Read a file from an account directory.
        /// </summary>
        /// <param name="req">HttpRequest contains the physicalapplicationpath</param>
        /// <param name="filename">name of the file</param>
        /// <returns>string containing file.</returns>
        public static string ReadWebServerFile(HttpRequest req, string filename)
        {
            return ReadTextFile(Path.Combine(req.PhysicalApplicationPath, @"account_setup\" + filename));
        }
        // For use in UnitTest scripts

        /// <summary>
        /// Read a file from an account directory.
        /// </summary>
        /// <param name="path">path of the site.</param>
        /// <param name="filename">name of the file</param>
        /// <returns>string containing file.</returns>
        public static string ReadWebServerFile(string path, string filename)
        {
            path = Path.Combine(path, @"account_setup\" + filename);
            return ReadTextFile(path);
        }

        /// <summary>
        /// To write a static file to disk.
        /// </summary>
        /// <param name="path">Path requires the complete path with the file name. </param>
        /// <param name="textOut">Data to write.</param>
        /// <param name="errorMsg">Empty on success, else has phrase describing the failure.</param>
        /// <returns>boolean representing the success of the operation.</returns>
        public static bool WriteTextFile(string path, string textOut, out string errorMsg)
        {
            errorMsg = string.Empty;

            try
            {
                // write the metadata and keys out to a text file.

                File.WriteAllText(path, textOut);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }

            return true;
        }

        public static bool WriteWebServerFile(HttpRequest req, string filename, string data, out string errorMsg)
        {
            return WriteWebServerFile(Path.Combine(req.PhysicalApplicationPath, @"account_setup\" + filename), data, out errorMsg);
        }

        private static bool WriteWebServerFile(string path, string data, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                File.WriteAllText(path, data);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }

            return true;
        }
    }
}
