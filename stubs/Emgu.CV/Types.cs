// Stand-in for Emgu CV's colour and enum types, written for this project: only what src/ calls.
namespace Emgu.CV.Structure
{
    /// <summary>
    /// The one-channel gray colour type.
    /// </summary>
    public struct Gray
    {
    }
}

namespace Emgu.CV.CvEnum
{
    public enum INTER
    {
        CV_INTER_LINEAR = 1
    }

    public enum TM_TYPE
    {
        CV_TM_CCOEFF_NORMED = 5
    }
}
