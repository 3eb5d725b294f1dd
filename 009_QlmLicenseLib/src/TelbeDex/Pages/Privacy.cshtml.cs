/*
 * Privacy page model with an empty GET handler and no page data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace TelbeDex.Pages;

public class PrivacyModel : PageModel
{
    public void OnGet()
    {
    }
}
