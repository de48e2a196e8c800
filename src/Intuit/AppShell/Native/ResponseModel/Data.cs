using System.Collections.Generic;

namespace Intuit.AppShell.Native.ResponseModel
{
    /// <summary>
    /// Payload of a page's data request: the names of the fields it asks for.
    /// </summary>
    public class Data
    {
        public List<string> dataList { get; set; }
    }
}
