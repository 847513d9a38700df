/*
 * Proxy that CreateOpProxy picks for .css files; STYLE rows are counted in GLOBAL's STYLE_NUM.
 */
using System.Collections.Generic;
namespace BiThemeTool
{
    public class BiCssOPProxy : BiOperationProxy
    {
        public BiCssOPProxy()
        {
            _relateAttrs.Add("STYLE", new KeyValuePair<string, string>("GLOBAL", "STYLE_NUM"));
        }
    }
}
