/*
 * Holds panel settings and turns them into a [PANEL] ini section text, writing or deleting
 * back.png in the given directory along the way.
 */
using System.Drawing;
using System.IO;
using System.Drawing.Design;

namespace BiThemeTool
{
    public class BiPanel
    {
        public BiPanel(string dir)
        {
            _dir = dir;
        }

        /// <summary>
        /// SCALE and INNER_RECT are written only when a back image exists; SCALE is skipped at -1,
        /// and INNER_RECT is skipped when its width or height is 0. Without an image, any old
        /// back.png is deleted. BACK_NM is written whenever it is not Color.Empty.
        /// </summary>
        public string ToString()
        {
            string panelIni = "[PANEL]\n";

            string backFile = _dir + "\\back.png";
            if (back != null)
            {
                using (FileStream fs = new FileStream(backFile, FileMode.Create)) back.Save(fs, System.Drawing.Imaging.ImageFormat.Png);

                if (P_SCALE != -1)
                    panelIni += "SCALE="+P_SCALE+"\n"; 
                if (P_INNER_RECT.Width != 0 && P_INNER_RECT.Height != 0)
                    panelIni += "INNER_RECT=" + P_INNER_RECT.X +"," + P_INNER_RECT.Y +"," +P_INNER_RECT.Width+"," +P_INNER_RECT.Height +"\n";
            }
            else
            {
                if (File.Exists(backFile))
                    File.Delete(backFile);
            }

            if (P_BACK_NM != Color.Empty)
                panelIni += "BACK_NM=" + Ex.ToHexColor(P_BACK_NM) + "\n";
            return panelIni;
        }

        public Image back;
        public int P_SCALE = -1;
        public Color P_BACK_NM;
        private string _dir;
        public Rectangle P_INNER_RECT;
    }
}
