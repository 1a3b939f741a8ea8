/*
 * Submits a contact message through Api.Contact when both bound values are present, saves the
 * address to user preferences, clears the message, and reports the outcome to OnSuccess or
 * OnError.
 */
using System;
using System.Text.RegularExpressions;
using Velleza;
using Calrario.Model;
using Calrario.Net;

namespace Calrario.Module
{
    public class ContactUsModule: Group2D, IBindingContext
    {
        /// <summary>
        /// Domain labels are 1 to 63 letters, digits or hyphens, not starting or ending with a
        /// hyphen; the dotted suffix is optional, so "a@b" matches.
        /// </summary>
        readonly Regex _validEmailRegex = new Regex(@"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$", RegexOptions.IgnoreCase);
        
        public Binding Mail = new Binding(null), Message = new Binding("");
        public Action<Sprite2D> OnSuccess;
        public Action<Sprite2D> OnError;


        public void SendContactForm()
        {
            // Mail starts as null, so sending fails until an address is bound, and an empty message
            // is not sent; the format is not checked here.
            if(Mail.Value?.ToString() != null && !string.IsNullOrEmpty(Message.Value?.ToString()))
            {
                Api.Contact(GlobalModel.myId, Mail.Value.ToString(), Message.Value.ToString(), 3, null, null);
                
                UserPreferences.UserMail = Mail.Value.ToString();
                
                // Clearing the message makes a repeated call without new text go to OnError.
                Message.Value = "";
            
                OnSuccess?.Invoke(this);
            }
            else
                OnError?.Invoke(this);
        }
        
        public bool IsValidEmail(string email)
        {
            if (email == null)
                return false;
            return _validEmailRegex.IsMatch(email);
        }
    }
}
