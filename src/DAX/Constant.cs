/*
 * Shared constants: a class identifier string and three error codes, each a 32-bit hex value
 * reinterpreted unchecked as a negative int.
 */
namespace DAX
{
    public class Constant
    {
        public const string ClassId = "20532D01-15BE-4BB9-A727-CA34555D881C";

        public const int FentetiaDemoLockedExceptionCode = unchecked((int)0x88999999);

        public const int FentetiaNotAvailableExceptionCode = unchecked((int)0x88999998);

        public const int FentetiaDTTLockedExceptionCode = unchecked((int)0x88999995);

    }
}
