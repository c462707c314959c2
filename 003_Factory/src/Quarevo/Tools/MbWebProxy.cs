using System;
using System.Net;
using Quarevo;
using Quarevo.Logger;


namespace Quarevo.Tools
{

////////////////////////////////////////////////////////////////////////
public class MbWebProxy
////////////////////////////////////////////////////////////////////////
{

    // Getter - Proxy is enabled
    public bool IsEnabled
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }

    // Getter - Proxy URL
    public string Url
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }
    
    // Getter - Credentials are enabled
    public bool IsCredentialsEnabled
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }

    // Getter - Login
    public string Login
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }
    
    // Getter - Password
    public string Password
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }

    // Getter - WEB proxy object
    public WebProxy Object
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }


    // Constructor
    //*******************************************************************
    public MbWebProxy()
    //*******************************************************************
    {
        // With no URL the proxy stays disabled and Object stays null.
        initialize ();
    }
    
    // Constructor
    //*******************************************************************
    public MbWebProxy( string pUrl )
    //*******************************************************************
    {
        initialize (pUrl);
    }
    
    // Constructor
    //*******************************************************************
    public MbWebProxy( string pUrl, string pLogin, string pPassword )
    //*******************************************************************
    {
        initialize (pUrl, pLogin, pPassword);
    }
    
    // Initialize class attributes
    //*******************************************************************
    protected void initialize( string pUrl = null, string pLogin = null, string pPassword = null )
    //*******************************************************************
    {
        // Default value is 'no proxy'
        IsEnabled = false;
        // Unvalid URL
        Url = string.Empty;
        // Every field gets a defined value first, so a missing or failing URL leaves a consistent
        // disabled state.
        IsCredentialsEnabled = false;
        Login = string.Empty;
        Password = string.Empty;
        Object = null; 

        // Unused parameters for the WebProxy constructor ( pBypassOnLocal = false; pBypassList = null; pCredentials = null;)
        bool lBypassOnLocal = false;
        string[] lBypassList = null;
        NetworkCredential lCredential = null;

        // Check credentials
        if (string.IsNullOrEmpty (pUrl) == false)
        {
            // Login and password are used only when a URL is given.
            Url = pUrl;
            if (string.IsNullOrEmpty (pLogin) == false)
            {
                Login = pLogin;
                // A login with no password still enables credentials, with an empty password.
                if (string.IsNullOrEmpty(pPassword) == false)
                {
                    Password = pPassword;
                }
                IsCredentialsEnabled = true;
                lCredential = new NetworkCredential (Login, Password);
            }

            // Create the object
            try
            {
                // WebProxy parses the URL here and throws on a malformed one. Url keeps the given
                // text even then, while IsEnabled stays false.
                Object = new WebProxy (pUrl, lBypassOnLocal, lBypassList, lCredential);
                IsEnabled = true;
            }
            catch (Exception lException)
            {
                MbLogger.LogError("Failed to create PROXY object " + lException.ToString());
                IsEnabled = false;
            }
        }
    }
}

}
