// Stand-in for the sound driver's audio API, which is the device's and not this program's. It
// keeps the enable state and profile in memory and does nothing to the sound. Registered on
// Windows with `regasm /codebase FentetiaApi.dll` under the CLSID DAX.Constant.ClassId, it lets
// the demo start and run without the driver.
using DAX;
using System.Runtime.InteropServices;

namespace FentetiaApi
{
    [ComVisible(true)]
    [Guid(Constant.ClassId)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DAXManager : IDAXManager
    {
        public bool FentetiaEnable { get; set; }

        public int ActiveProfile { get; set; }
    }
}
