using System.IO;

namespace MVs2
{
    /// <summary>
    /// Upward-portable (Volume-File) Data Containers
    /// </summary>
    public class MVUpwardPortables
    {
        /// <summary>
        /// aktuelle Versionen von Datei-Format und Programm-Code
        /// </summary>
        public static MVVersionNumber	mvVersionNumber_currentFileFormat  = new MVVersionNumber(1,6,0,0);
        /// <summary>
        /// The code version may be ahead of the file-format version. Compared with VersionCompare,
        /// these two first differ at the build place.
        /// </summary>
        public static MVVersionNumber	mvVersionNumber_currentCode        = new MVVersionNumber(1,6,1,3);
    }

} // namespace MVs2
