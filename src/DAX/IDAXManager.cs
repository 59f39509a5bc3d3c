using System.Runtime.InteropServices;

namespace DAX
{
    /// <summary>
    /// The sound driver's audio API, served by the COM class whose CLSID is Constant.ClassId.
    /// </summary>
    [ComVisible(true)]
    public interface IDAXManager
    {
        /// <summary>
        /// Whether the audio enhancement is on.
        /// </summary>
        bool FentetiaEnable { get; set; }

        /// <summary>
        /// The sound profile in use.
        /// </summary>
        int ActiveProfile { get; set; }
    }
}
