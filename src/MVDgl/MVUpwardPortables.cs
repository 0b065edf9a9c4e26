using System;

namespace MVDgl
{
    // -------------------------------------------------------------------------
    /// <summary> Klasse MVUpwardPortables.
    /// Parameter und Variablen, die für zukünftige Versionen der MVDgl.dll zur Verfügung stehen und nicht aufwärts kompatibel
    /// zu MVDownwardPortables.cs v4.0-Version.
    /// Alle notwendigen Dateiformate etc. sind dann ab v1.30.00 gesetzt. Sämtliche Neuerungen als UpwardPortables können
    /// in der MVDgl.dll nach Vorgabe der MapleX-Kompatibilitäts-Versionen nur durch Prüfung einer übergeordneten Version
    /// ausgewertet werden.
    /// </summary>
    public class MVUpwardPortables
    {
        // Aktuelle Versionsnummer des Dateiformates und des Drag-and-Drop-Formates bzw. der Kompilierungs-Version
        public static MVVersionNumber mvctVersionNumber_currentDragAndDropFormat = new MVVersionNumber(1, 0, 0, 0);
        /// <summary>
        /// Format version for saved files; tagged fields let older readers fail on unknown tags
        /// instead of misreading them.
        /// </summary>
        public static MVVersionNumber mvVersionNumber_currentFileFormat = new MVVersionNumber(1, 3, 0, 0);
        public static MVVersionNumber mvVersionNumber_currentCode = new MVVersionNumber(1, 3, 2, 2);

        // Ende Klasse MVUpwardPortables
    } // MVUpwardPortables

} // MVDgl
