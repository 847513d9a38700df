using System.Collections.Generic;
namespace BiThemeTool
{
    public class BiPopOPProxy : BiOperationProxy
    {
        /// <summary>
        /// ICON rows in .pop files drive GLOBAL's ICON_NUM.
        /// </summary>
        public BiPopOPProxy()
        {
            _relateAttrs.Add("ICON", new KeyValuePair<string, string>("GLOBAL", "ICON_NUM"));
        }
    }
}
