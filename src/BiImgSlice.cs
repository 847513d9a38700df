/*
 * Reads a slice description file in an INI-like format into a list of named slices, each with a
 * source rectangle, an inner rectangle and five scale flags. It can also load the PNG with the
 * same base name from the same folder. A [GLOBAL] section supplies USE_ALPHA; every other
 * bracketed header starts a new slice, and the key lines below it fill that slice. Any exception
 * during loading is shown in a message box and ends the process.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace BiThemeTool
{
    [Serializable]
    public class BiImgSlice
    {
        public string name = null;
        public Rectangle srcRect;
        public Rectangle innerRect;
        public bool[] scales;
        public BiImgSlice() { }// for XML serialization

        public BiImgSlice(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// useAlpha stays -1 when no USE_ALPHA line is found. The result is an empty list, not
        /// null, when the file has no slice headers.
        /// </summary>
        public static List<BiImgSlice> LoadSlices(string path, bool getImage, out int useAlpha, out string slicesName, out Image img)
        {
            List<BiImgSlice> result = null;
            useAlpha = 0;
            slicesName = null;
            img = null;
			
            try
            {
                // Takes the text after the last backslash, then drops everything from the last
                // dot, so "C:\skin\key.ini" gives "key". A name with no dot makes Substring throw,
                // which is fatal.
                slicesName = path.Substring(path.LastIndexOf('\\') + 1);
                slicesName = slicesName.Substring(0, slicesName.LastIndexOf('.'));

                BiImgSlice curSlice = null;
                img = null;
                // The true argument makes the reader pick the encoding from a byte order mark if
                // there is one.
                using (StreamReader sr = new StreamReader(path, true))
                {
                    useAlpha = -1;
                    string line = null;
                    while (!sr.EndOfStream)
                    {
                        line = sr.ReadLine();
                        // Lines are not trimmed, so a header with leading or trailing spaces is
                        // treated as a key line.
                        if (line != null && line.StartsWith("[") && line.EndsWith("]"))
                        {
                            if (line == "[GLOBAL]")
                            {
                                // Lines after [GLOBAL] up to the first USE_ALPHA= are consumed here,
                                // stopping before the next section header, so a [GLOBAL] without it
                                // keeps useAlpha -1 and loses no slices.
                                while ((line == null || line == "" || !line.StartsWith("USE_ALPHA=")) && !sr.EndOfStream && sr.Peek() != '[')
                                    line = sr.ReadLine();
                                if(line != null && line.StartsWith("USE_ALPHA="))
                                {
                                    useAlpha = int.Parse(line.Substring("USE_ALPHA=".Length));
                                }
                            }
                            else
                            // main key
                            {
                                if (result == null) result = new List<BiImgSlice>();
                                                           
                                // A slice is only added when the next header appears, so the final
                                // slice is added after the loop.
                                if (curSlice != null)
                                    result.Add(curSlice);
                                curSlice = new BiImgSlice();
                                // Strips the brackets, so "[KEY_A]" becomes the name "KEY_A".
                                curSlice.name = line.Substring(1, line.Length - 2);
                            }
                        }
                        else if (line != null && line != "" && curSlice != null)
                        {
                            string[] strNums = null;
                            int key = 0;
                            if (line.StartsWith("SOURCE_RECT="))
                            {
                                // Values are split on commas and spaces and read in X, Y, Width,
                                // Height order; "SOURCE_RECT=0,0,40,30" gives a 40 by 30 rectangle
                                // at the origin.
                                strNums = line.Substring("SOURCE_RECT=".Length).Split(", ".ToCharArray());
                                key = 1;
                            }
                            else if (line.StartsWith("INNER_RECT="))
                            {
                                strNums = line.Substring("INNER_RECT=".Length).Split(", ".ToCharArray());
                                key = 2;
                            }
                            else if (line.StartsWith("SCALE="))
                            {
                                strNums = line.Substring("SCALE=".Length).Split(", ".ToCharArray());
                                key = 3;
                            }
                            if (key == 1 || key == 2)
                            {
                // With fewer than four values the rectangle is left unchanged, and values past the
                // fourth are ignored.
                if (strNums.Length >= 4)
                {
                    Rectangle r = new Rectangle();
                    r.X = int.Parse(strNums[0]);
                    r.Y = int.Parse(strNums[1]);
                    r.Width = int.Parse(strNums[2]);
                    r.Height = int.Parse(strNums[3]);
                    if (key == 1)
                        curSlice.srcRect = r;
                    else
                        curSlice.innerRect = r;
                }
                            }
                            else if (key == 3 && strNums.Length >= 5)
                            {
                                // Only the first five values are used, and any nonzero value
                                // counts as true. A SCALE line with fewer than five values leaves
                                // scales null.
                                bool[] arrBools = new bool[5];
                                for (int i = 0; i < 5; i++)
                                    arrBools[i] = int.Parse(strNums[i]) == 0 ? false : true;
                                curSlice.scales = arrBools;
                            }
                        }
                    }
                    sr.Close();

                    if (result == null) result = new List<BiImgSlice>();   
                    if (curSlice != null)
                        result.Add(curSlice);

                    // The image is only read when at least one slice was found and getImage is
                    // set.
                    if (result.Count > 0)
                    {
                        if (getImage)
                        {
                            // Built from the folder part of path plus the base name, so
                            // "C:\skin\key.ini" gives "C:\skin\key.png". FileShare.ReadWrite lets
                            // the open succeed while another handle has the file open for writing.
                            string strImagePath = path.Substring(0, path.LastIndexOf('\\') + 1) + slicesName + ".png";
                            // The image is read from a copy in memory, which it keeps, as an image
                            // needs its stream for as long as it is used.
                            FileStream fs1 = new FileStream(strImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            MemoryStream ms = new MemoryStream();
                            fs1.CopyTo(ms);
                            fs1.Close();
                            img = Image.FromStream(ms);
                        }

                    }

                }
                    
            }
            catch (Exception e)
            {
                // Parse errors and a missing image are treated alike: the process exits with code
                // 0 after the message.
                MessageBox.Show(e.Message +"\n"+ "点击确定后程序将退出!");
                Environment.Exit(0);
            }
            return result;
        }
    }

}
