/*
 * Proxy that CreateOpProxy picks for .cnd files; ICON rows are counted in CAND's ICON_NUM.
 */
using System.Collections.Generic;
namespace BiThemeTool
{
    public class BiCndOPProxy :BiOperationProxy
    {
        public BiCndOPProxy()
        {
            _relateAttrs.Add("ICON", new KeyValuePair<string, string>("CAND", "ICON_NUM"));
        }
    }
}
