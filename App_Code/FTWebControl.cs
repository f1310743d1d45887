/*
 * Derives from Literal without adding or overriding any member.
 */
namespace FTWebControl
{
    public class FTWebLiteral : System.Web.UI.WebControls.Literal
    {
    }
}
