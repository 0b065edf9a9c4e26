using System;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace MVDgl
{
    // -------------------------------------------------------------------------
    /// <summary> Klasse MVDownwardPortables MapleVcl/Applet-Version 4.7.0.
    /// Parameter und Variablen, die aus der .NET4.0- in die V4.0-Version der MVDgl.dll übernommen werden und hier gekapselt
    /// sind. Alle notwendigen Dateiformate etc. bleiben erhalten. Sämtliche Neuerungen, die Parameter und Variablen
    /// in anderer Form betreffen, sind dann altversionskonform vom Kompiler auszuschließen.
    /// </summary>
    public class MVDownwardPortables
    {
        // Ende Klasse MVDownwardPortables
	} // MVDownwardPortables

} // MVDgl
