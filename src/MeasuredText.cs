using System;
using System.Runtime.InteropServices;
using System.Drawing;

/// <summary>
/// Cached result of measuring one string for one font and maximum width; Lines holds the start,
/// length and pixel width of each line.
/// </summary>
internal sealed class MeasuredText {
    public int TextLength;
    public Font Font;
    public int MaxWidth;
    public int TotalHeight;
    public int LineHeight;
    public TextLine[] Lines;

    public MeasuredText(int p_iStrLength, Font p_oFont, int p_iMaxWidth) {
        TextLength = p_iStrLength;
        Font = p_oFont;
        MaxWidth = p_iMaxWidth;
        TotalHeight = 0;
        LineHeight = 0;
        Lines = null;
    }
}

/// <summary>
/// Process-wide cache of word-wrapped measurements, keyed by the text itself or, for long text, by
/// a sampled hash, with a list of entries per key for differing fonts and widths.
/// </summary>
internal sealed class TextLayoutCache {
    //Static variable(s)
    public static int MaxCacheSize = 256;                           //Max # Cache Entries
    public static int MinCacheLength = 64;                          //Max Length Of Key

    /// <summary>
    /// The orientation field flag is set so the device query reports the orientation member of the
    /// mode structure.
    /// </summary>
    const uint DM_DISPLAYORIENTATION = 0x00800000;
    const int CDS_TEST = 2;
    const int DISP_CHANGE_SUCCESSFUL = 0;

    static System.Collections.Hashtable s_htCache = null;
    // ht: <key> -> <MeasuredText[]>
    static System.Collections.Hashtable Cache() {
        if (s_htCache == null) {
            s_htCache = new System.Collections.Hashtable();
        }
        return s_htCache;
    }

    internal static void ClearCache() {
        if (s_htCache != null) {
            s_htCache.Clear();
            s_htCache = null;
        }
    }

    /// <summary>
    /// Strings shorter than MinCacheLength are their own key; longer ones become a boxed uint, so
    /// two different long strings can share a key and are told apart only by length, width and font
    /// in Measure.
    /// </summary>
    internal static Object ComputeKey(String p_strString) {
        int iStrLength = p_strString.Length;

        //small strings are fast to compare, so we can store then in the cache dictionary as-is
        if (iStrLength < MinCacheLength)
            return p_strString;

        // Seeding with the length keeps strings of different length apart even when the sampled
        // characters agree.
        uint uiHash = (uint)iStrLength;

        //Sample a few chars. If the hash is different, we will not even check the long strings
        //Always sample the first and last chars
        //Sample the inner letters of the string, skipping some chars as it gets longer
        int iSpacing = iStrLength / 32;
        int iStrIdx = 0;

        // Seventeen forward samples; with spacing length/32 the last index is at most
        // 16*length/32, always inside the string.
        for (int i=0; i<=16; i++) {
            // Rotates bit 15 into bit 0 so early samples keep influencing the hash instead of only
            // shifting left.
            if ((uiHash & 0x8000) == 0x8000)
                uiHash = (uiHash << 1) + 1;
            else
                uiHash <<= 1;

            uiHash ^= (uint)(p_strString[iStrIdx] ^ iStrIdx);
            iStrIdx += iSpacing;
        }

        //Start sampling the last chars
        iStrIdx = iStrLength - 1;
        for (int i=0; i<16; i++) {
            if ((uiHash & 0x8000) == 0x8000)
                uiHash = (uiHash << 1) + 1;
            else
                uiHash <<= 1;

            uiHash ^= (uint)(p_strString[iStrIdx] ^ iStrIdx);
            iStrIdx -= iSpacing;
        }

        return uiHash;
    }

    /// <summary>
    /// Returns null when there is no Graphics; otherwise returns a cached entry or measures, wraps
    /// and caches a new one.
    /// </summary>
    public static MeasuredText Measure(Graphics p_oGraphics, String p_strString, Font p_oFont, int p_iMaxWidth) {
        if (p_oGraphics == null)
            return null;

        Object oKey = TextLayoutCache.ComputeKey(p_strString);

        //Recover the array of entries for the given key
        MeasuredText[] oEntries = (MeasuredText[])Cache()[oKey];

        int iNumEntries;

        if (oEntries != null) {
            //Search for an entry on the cache
            iNumEntries = oEntries.Length;
            // Newest entries sit at index 0, so this scans from the oldest; any match is
            // equivalent since all fields compared must be equal.
            for (int i=iNumEntries-1; i>=0; i--) {
                // Text length is compared because long strings share hashed keys; text with equal
                // length and the same key is treated as the same text.
                if (oEntries[i].TextLength == p_strString.Length && oEntries[i].MaxWidth == p_iMaxWidth && oEntries[i].Font.Equals(p_oFont))
                    return oEntries[i];
            }
        }

        //No entry was found. Let's create this entry and compute the values
        MeasuredText oNewEntry = new MeasuredText(p_strString.Length, p_oFont, p_iMaxWidth);

        SizeF oStrSize = p_oGraphics.MeasureString(p_strString, p_oFont);
        float fStrWidth = oStrSize.Width;

        //Check whether the string fits this cell on one line
        if (fStrWidth <= p_iMaxWidth) {
            if (p_strString.IndexOf('\n') == -1) {
                //it fits on one line and it has no carriage-returns
                oNewEntry.LineHeight = (int)Math.Ceiling(oStrSize.Height);
                oNewEntry.TotalHeight = oNewEntry.LineHeight;
                oNewEntry.Lines = new TextLine[1];
                oNewEntry.Lines[0] = new TextLine(0, p_strString.Length, (int)Math.Ceiling(fStrWidth));
            } else {
                int iStrLen = p_strString.Length;
                int iPos = 0;   //carriage-return Position
                int iStart = 0; //this line's start in the string
                int iLen = 0;   //this line's length, in chars
                // The height of the whole string measured once stands for the full block, so
                // LineHeight becomes that height divided by the line count.
                int iLineH = (int)Math.Ceiling(oStrSize.Height);
                int iCellHeight = iLineH;
                System.Collections.ArrayList al = new System.Collections.ArrayList();

                do {
                    iPos = p_strString.IndexOf('\n', iStart);

                    if (iPos == -1)         //No more carriage-returns... rest of the string will be stored as one line
                        iLen = iStrLen - iStart; //Count what is left on the string
                    else
                        iLen = iPos - iStart;    //This line has (pos - iStart) chars

                    //Sometimes, we have '\n\r' instead of '\r\n'. Let's adjust the line size to subtract the '\r' ourselves
                    if (iLen > 0 && p_strString[iStart+iLen-1] == '\r')
                        iLen--;

                    String strSubString = p_strString.Substring(iStart, iLen);
                    oStrSize = p_oGraphics.MeasureString(strSubString, p_oFont);

                    //Add this line to the memory, in blocks
                    al.Add(new TextLine(iStart, iLen, (int)Math.Ceiling(oStrSize.Width)));
                    // When no break remains iPos is -1, so iStart becomes 0; the loop condition
                    // then stops before that value is used.
                    iStart = iPos+1; //Next string will start right after this carriage-return
                    if (iStart >= iStrLen)
                        break;
                    // Skips the '\r' of a "\n\r" pair so it does not begin the next line.
                    if (p_strString[iStart] == '\r') {
                        iStart++;
                        if (iStart >= iStrLen)
                            break;
                    }
                } while (iPos > -1);

                //Copy line information to the item in the cache
                oNewEntry.Lines = (TextLine[])al.ToArray(typeof(TextLine));

                //Store information about this line into the cache item
                oNewEntry.TotalHeight = iCellHeight;
                oNewEntry.LineHeight = iCellHeight / oNewEntry.Lines.Length;
            }
        } else {
            //It doesn't fit. We'll have to break the string in lines
            int iStrLen = p_strString.Length;
            int iPos = 0;                       //carriage-return Position
            int iStart = 0;                     //this line's start in the string
            int iLen = iStrLen;                 //this line's length, in chars
            int iCellHeight = 0;                //Height of the tallest line
            TextLine lineTemp;

            System.Collections.ArrayList alLines = new System.Collections.ArrayList(); //Array of line coordinates

            iPos = p_strString.IndexOf('\n', iStart);
            // With no line breaks the whole string goes in as one over-wide line and is split by
            // the wrap pass below.
            if (iPos == -1) {
                //No single carriage-returns were found. Let's break the string ourselves
                iCellHeight = (int)Math.Ceiling(oStrSize.Height);

                alLines.Add(new TextLine(0, iStrLen, (int)Math.Ceiling(oStrSize.Width))); //Step 1: No carriage returns, fit the string
            } else {
                //A few carriage-returns were found! We'll have to break the string
                do {
                    iLen = iPos - iStart;

                    //Sometimes, we have '\n\r' instead of '\r\n'. Let's adjust the line size to strip the '\r' ourselves
                    if (iLen > 0 && p_strString[iStart+iLen-1] == '\r')
                        iLen--;

                    String strSubString = p_strString.Substring(iStart, iLen);
                    oStrSize = p_oGraphics.MeasureString(strSubString, p_oFont);
                    // The tallest single line sets the height used for every line, wrapped or not.
                    iCellHeight = Math.Max(iCellHeight, (int)Math.Ceiling(oStrSize.Height));

                    //Add this line into the memory, in blocks
                    alLines.Add(new TextLine(iStart, iLen, (int)Math.Ceiling(oStrSize.Width))); //Step 1: Found '\n', fit the string

                    iStart = iPos+1; //Next string will start right after this carriage-return
                    if (iStart >= iStrLen)
                        break;
                    if (p_strString[iStart] == '\r') {
                        iStart++;
                        if (iStart >= iStrLen)
                            break;
                    }
                    iPos = p_strString.IndexOf('\n', iStart);
                } while (iPos > -1);

                //Now store the rest of the string (if there is anything left)
                if (iStart < iStrLen) {
                    iLen = iStrLen - iStart;
                    //Add this line into the memory, in blocks
                    String strSubString = p_strString.Substring(iStart, iLen);
                    oStrSize = p_oGraphics.MeasureString(strSubString, p_oFont);
                    iCellHeight = Math.Max(iCellHeight, (int)Math.Ceiling(oStrSize.Height));

                    alLines.Add(new TextLine(iStart, iLen, (int)Math.Ceiling(oStrSize.Width))); //Step 1: Found a end-string, fit the string
                }
            }

            //now we have an ArrayList with lines that are either too big or that fit the width!
            System.Collections.ArrayList alLines2 = new System.Collections.ArrayList(2*alLines.Count); //Array of line coordinates that end up fitting

            // alLines2 gets lines that fit, or pieces cut from over-wide ones; i-- reprocesses the
            // shortened remainder in place.
            for (int j=alLines.Count, i=0; i<j; i++) {
                lineTemp = (TextLine)alLines[i];
                iLen = lineTemp.Width;
                if (iLen <= p_iMaxWidth) {
                    alLines2.Add(lineTemp); //Step 2: No need to change this line. Most often this is the case
                } else {
                    iStrLen = lineTemp.Length;

                    //Guess how many chars fit the cell (division result is approximate, but won't be far off from the true number)
                    int iFit = (int)Math.Ceiling((double)(iStrLen * p_iMaxWidth / iLen));

                    // Only reachable when the guess truncates to zero; one char is emitted at full
                    // width and the rest rechecked.
                    if (iFit < 1) { //Not even one char fits, clip it (and goodbye!)
                        alLines2.Add(new TextLine(lineTemp.Start, 1, p_iMaxWidth));
                        if (iStrLen > 1) {
                            //Update the start of the line and its total length to continue our process (go back to step 2)
                            lineTemp.Start++;
                            lineTemp.Length--;
                            oStrSize = p_oGraphics.MeasureString(p_strString.Substring(lineTemp.Start, lineTemp.Length), p_oFont);
                            lineTemp.Width = (int)Math.Ceiling(oStrSize.Width);
                            i--;
                        }
                    } else {
                        String strFit;
                        SizeF ezStrSize;
                        float fStrWidth2;
                        int iCheck = lineTemp.Start;
                        oStrSize = p_oGraphics.MeasureString(strFit = p_strString.Substring(iCheck, iFit), p_oFont);

                        fStrWidth2 = oStrSize.Width;

                        // The guess may be too wide or too narrow, so it is shrunk or grown one
                        // char at a time by measuring.
                        if (fStrWidth2 > p_iMaxWidth) {
                            //Remove chars one by one until the line fits
                            do {
                                if (iFit <= 1)
                                    break;
                                iFit--;
                                oStrSize = p_oGraphics.MeasureString(strFit = p_strString.Substring(iCheck, iFit), p_oFont);

                                fStrWidth2 = oStrSize.Width;
                            } while (fStrWidth2 > p_iMaxWidth);
                        } else {
                            //Try each following char till the width is above our width, then stop
                            while (true) {
                                // Stops one char short of the line's end so a later index into the
                                // string stays in range.
                                if (iFit >= iStrLen-1)
                                    break;
                                ezStrSize = p_oGraphics.MeasureString(p_strString.Substring(iCheck, iFit+1), p_oFont);
                                if (ezStrSize.Width > p_iMaxWidth)
                                    break;
                                iFit++;
                                fStrWidth2 = ezStrSize.Width;
                            }
                        }

                        int iWordStart = iCheck+iFit;

                        // Breaking on whitespace drops that whitespace from the start of the next
                        // line.
                        if (char.IsWhiteSpace(p_strString[iWordStart]))
                            iWordStart++; //If the char after the Fit position is whitespace, it was a good break!
                        else {
                            // Looks backwards from the cut point over at most iFit-1 chars for a
                            // space or tab to break after.
                            int iSpacePos = p_strString.LastIndexOfAny(new char[]{' ', '\t'}, iWordStart-1, iFit-1);
                            // A space found at the very start of the string is ignored since the
                            // test is > 0.
                            if (iSpacePos > 0)
                                iWordStart = iSpacePos+1;//There is whitespace... Try to break the line here
                                                        //else -->it doesn't fit, start a new line at this position
                        }

                        //if there is something left of this string, store it for latter processing
                        if (iWordStart < iCheck+iStrLen) {
                            // The stored piece never exceeds the chars known to fit; ExtendedLength
                            // keeps that count too.
                            int iSegEnd = iWordStart - iCheck;
                            if (iSegEnd > iFit)
                                iSegEnd = iFit;

                            oStrSize = p_oGraphics.MeasureString(p_strString.Substring(iCheck, iSegEnd), p_oFont);
                            fStrWidth = oStrSize.Width;

                            TextLine lineExtra = new TextLine(iCheck, iSegEnd, (int)Math.Ceiling(fStrWidth));
                            lineExtra.ExtendedLength = iFit;

                            alLines2.Add(lineExtra); //Step 3: Some lines were put aside for next iteration

                            //Update the next position to process and its length
                            lineTemp.Start = iWordStart;
                            // The remainder shrinks by the chars consumed up to the break point.
                            iStrLen += iCheck - iWordStart; //Original position + remaining chars
                            lineTemp.Length = iStrLen; //new Line Length

                            oStrSize = p_oGraphics.MeasureString(p_strString.Substring(iWordStart, iStrLen), p_oFont);
                            lineTemp.Width = (int)Math.Ceiling(oStrSize.Width);
                            //Process the line again later...
                            i--;
                        } else {
                            //if we already went through the string, we could not find a good divider of the string. We might as well give up
                            alLines2.Add(lineTemp); //Step 4: Gave up -- no chance to break the line! Show it anyways
                        }
                    }
                }
            }

            //Copy line information to the item in the cache
            oNewEntry.Lines = (TextLine[])alLines2.ToArray(typeof(TextLine));

            //Store information about this line into the cache item
            oNewEntry.TotalHeight = iCellHeight * oNewEntry.Lines.Length;
            oNewEntry.LineHeight = iCellHeight;
        }

        if (oEntries == null) {
            oEntries = new MeasuredText[1];
            oEntries[0] = oNewEntry;
        } else {
            MeasuredText[] oNewEntries = new MeasuredText[oEntries.Length+1];
            oNewEntries[0] = oNewEntry;
            oEntries.CopyTo(oNewEntries, 1);
            oEntries = oNewEntries;
        }

        // When the table is full it is emptied rather than evicting single keys; the new entry is
        // then added to the empty table.
        if (Cache().Count >= MaxCacheSize)
            Cache().Clear(); //Out of Cache space. Start all over

        Cache()[oKey] = oEntries;

        return oNewEntry;
    }

    #region SHGSSI
    [DllImport("coredll.dll", EntryPoint="ChangeDisplaySettingsEx")]
    static extern int ChangeDisplaySettingsEx(string lpszDeviceName, ref DeviceMode lpDevMode, IntPtr hwnd, int dwflags, IntPtr lParam);

    /// <summary>
    /// Asks the device for its current mode in test mode and returns the DisplayFrequency member,
    /// or 0 when the call fails.
    /// </summary>
    internal static int GetDisplayFlags() {
        uint uiRetVal = 0;

        int iRetCode;

        DeviceMode objDevMode = new DeviceMode();

        // The native call reads Size to know how much of the structure it may fill.
        objDevMode.Size = (ushort)Marshal.SizeOf(typeof (DeviceMode));
        objDevMode.Fields = DM_DISPLAYORIENTATION;

        // query current mode
        iRetCode = ChangeDisplaySettingsEx(null, ref objDevMode, IntPtr.Zero, CDS_TEST, IntPtr.Zero);

        if (iRetCode == DISP_CHANGE_SUCCESSFUL)
            uiRetVal = objDevMode.DisplayFrequency;

        return (int)uiRetVal;
    }

    #region Nested Class
    /// <summary>
    /// Field order and types must match the native mode structure exactly, since it is marshalled
    /// by reference.
    /// </summary>
    private struct DeviceMode {
        /// <summary>
        /// BCHAR->WCHAR[32]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
        public string DeviceName;
        /// <summary>
        /// USHORT
        /// </summary>
        public ushort SpecVersion;
        /// <summary>
        /// USHORT
        /// </summary>
        public ushort DriverVersion;
        /// <summary>
        /// USHORT
        /// </summary>
        public ushort Size;
        /// <summary>
        /// USHORT
        /// </summary>
        public ushort DriverExtra;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint Fields;

        /// <summary>
        /// short
        /// </summary>
        public short Orientation;
        /// <summary>
        /// short
        /// </summary>
        public short PaperSize;
        /// <summary>
        /// short
        /// </summary>
        public short PaperLength;
        /// <summary>
        /// short
        /// </summary>
        public short PaperWidth;
        /// <summary>
        /// short
        /// </summary>
        public short Scale;
        /// <summary>
        /// short
        /// </summary>
        public short Copies;
        /// <summary>
        /// short
        /// </summary>
        public short DefaultSource;
        /// <summary>
        /// short
        /// </summary>
        public short PrintQuality;
        /// <summary>
        /// short
        /// </summary>
        public short ColorMode;
        /// <summary>
        /// short
        /// </summary>
        public short Duplex;
        /// <summary>
        /// short
        /// </summary>
        public short YResolution;
        /// <summary>
        /// short
        /// </summary>
        public short TTOption;
        /// <summary>
        /// short
        /// </summary>
        public short Collate;
        /// <summary>
        /// BCHAR->WCHAR[32]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
        public string FormName;
        /// <summary>
        /// USHORT
        /// </summary>
        public ushort LogPixels;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint BitsPerPel;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint PelsWidth;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint PelsHeight;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint DisplayFlags;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint DisplayReserved;
        /// <summary>
        /// DWORD
        /// </summary>
        public uint DisplayFrequency;
    }
    #endregion
    #endregion
}
