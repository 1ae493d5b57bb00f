// Stand-in for the button of the maker's UI library (FFUI), which is not served: the designers
// create FFUI.FFButton, and a plain Button does everything they ask of it.
namespace FFUI
{
    public class FFButton : System.Windows.Forms.Button
    {
    }
}
