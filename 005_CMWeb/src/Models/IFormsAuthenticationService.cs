/*
 * Contract to sign a user in, optionally with a persistent cookie, and to sign out.
 */
using System;

namespace CMWeb.Models
{
    public interface IFormsAuthenticationService
    {
        void SignIn(String userName, Boolean createPersistentCookie);
        void SignOut();
    }
}
