/*
 * Registration page code that keeps a local return address for after sign-up. It then signs the
 * new user in with a session-only forms cookie and redirects to that address or to the site root.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1.Account
{
    public class Register : System.Web.UI.Page
    {
        protected CreateUserWizard RegisterUser;
        protected CreateUserWizardStep RegisterUserWizardStep;

        protected void Page_Load(object sender, EventArgs e)
        {
            string returnUrl = Request.QueryString["ReturnUrl"];
            RegisterUser.ContinueDestinationPageUrl = isLocalUrl(returnUrl) ? returnUrl : null;
        }

        /// <summary>
        /// Accepts "~/x" and "/x" but rejects "//host/x" and "/\host/x", which name another host. A
        /// null or empty value, or any absolute address, also yields false.
        /// </summary>
        private static bool isLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url)) return false;
            if (url.StartsWith("~/")) return true;
            return url.StartsWith("/") && !url.StartsWith("//") && !url.StartsWith("/\\");
        }

        protected void RegisterUser_CreatedUser(object sender, EventArgs e)
        {
            FormsAuthentication.SetAuthCookie(RegisterUser.UserName, createPersistentCookie: false);

            string continueUrl = RegisterUser.ContinueDestinationPageUrl;
            if (String.IsNullOrEmpty(continueUrl))
            {
                continueUrl = "~/";
            }
            Response.Redirect(continueUrl);
        }
    }
}
