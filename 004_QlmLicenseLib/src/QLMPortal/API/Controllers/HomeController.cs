/*
 * Serves the MVC home page view with its title set.
 */
using Microsoft.AspNetCore.Mvc;

namespace QLMPortal.API.Controllers {
    public class HomeController:Controller {
        public IActionResult Index() {
            ViewBag.Title= "Home Page";
            return View();
        }
    }
}
