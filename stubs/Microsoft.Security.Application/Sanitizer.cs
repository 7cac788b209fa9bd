// Stand-in for the Microsoft Anti-Cross Site Scripting library's Sanitizer, which no registry serves: the one member
// the pay-link operations call, handed on to HtmlSanitizer.
namespace Microsoft.Security.Application
{
    public static class Sanitizer
    {
        public static string GetSafeHtmlFragment(string input)
        {
            return input == null ? null : new Ganss.Xss.HtmlSanitizer().Sanitize(input);
        }
    }
}
