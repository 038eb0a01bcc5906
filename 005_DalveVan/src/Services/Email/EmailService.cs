/*
 * Builds one MailMessage from the arguments and sends it over SMTP, with every server setting
 * optional. When no recipients are given, the mail goes to the sender. Otherwise the first address
 * becomes the To address in the MailMessage constructor and the rest are added afterwards, all
 * with the same display name. When an HTML body comes with a linked resource, the message carries
 * a plain-text view and an HTML view, and StripHtmlTags supplies the plain text.
 */
using System.Linq;
using DalveVan.Extensions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace DalveVan.Services.Email
{
    public class EmailService
    {
        public void Send(string fromEmailAddress, string fromEmailName, string subject, string body, IEnumerable<string> recipientEmailAddresses = null, string recipientName = null, string bcc = null, MailPriority mailPriority = MailPriority.High, bool isBodyHtml = false, string host = null, int? port = null, bool? enableSsl = null, string username = null, string password = null, LinkedResource linkedResource = null)
        {
            MailAddress mailAddressFrom = new MailAddress(fromEmailAddress, fromEmailName);
            // An empty but non-null recipient list makes First() throw InvalidOperationException.
            string email = (recipientEmailAddresses != null) ? recipientEmailAddresses.First() : fromEmailAddress;
            string name = string.IsNullOrEmpty(recipientName) ? fromEmailName : recipientName;
            MailAddress mailAddressTo = new MailAddress(email, name);

            using (MailMessage mailMessage = new MailMessage(mailAddressFrom, mailAddressTo))
            {
                mailMessage.Subject = subject;
                mailMessage.Priority = mailPriority;

                // The body is split into views only in this branch; an HTML body without a linked
                // resource is sent as a single HTML body. The plain view is added before the HTML
                // view because mail clients prefer the last alternative they can display, so
                // clients that support it show the HTML view with its resource.
                if (isBodyHtml && linkedResource != null)
                {
                    string plainText = StripHtmlTags(body);
                    mailMessage.Body = plainText;
                    mailMessage.IsBodyHtml = false;

                    AlternateView plainView = AlternateView.CreateAlternateViewFromString(plainText, null, "text/plain");
                    mailMessage.AlternateViews.Add(plainView);

                    AlternateView htmlView = AlternateView.CreateAlternateViewFromString(body, null, "text/html");
                    htmlView.LinkedResources.Add(linkedResource);
                    mailMessage.AlternateViews.Add(htmlView);
                }
                else
                {
                    mailMessage.Body = body;
                    mailMessage.IsBodyHtml = isBodyHtml;
                }

                // Count() and Skip(1) enumerate the sequence again, so a lazily produced sequence
                // is evaluated more than once. Skip(1) leaves out the first address because it is
                // already the To address.
                if (recipientEmailAddresses != null && recipientEmailAddresses.Count() > 1)
                {
                    foreach (var x in recipientEmailAddresses.Skip(1))
                    {
                        mailMessage.To.Add(new MailAddress(x, name));
                    }
                }

                if (!bcc.IsNullOrEmpty())
                {
                    // Entries are split on commas, filtered with IsEmailValid, and the valid ones
                    // are joined into one comma-separated string, which MailAddressCollection.Add
                    // parses back into addresses. If none pass the filter, no Bcc is added.
                    var tmp = bcc.Split(',');
                    var bccList = new List<string>();

                    bccList = tmp.Where(x => x.IsEmailValid()).ToList();
                    if (bccList.Count > 0)
                    {
                        mailMessage.Bcc.Add(string.Join(",", bccList));
                    }
                }

                using (SmtpClient smtpClient = new SmtpClient())
                {
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                    // An unset host, port or SSL flag leaves SmtpClient's own defaults in place,
                    // and these may come from the application's mail settings configuration.
                    if (!host.IsNullOrEmpty())
                    {
                        smtpClient.Host = host;
                    }

                    if (port.HasValue)
                    {
                        smtpClient.Port = port.Value;
                    }

                    if (enableSsl.HasValue)
                    {
                        smtpClient.EnableSsl = enableSsl.Value;
                    }

                    // Credentials are set only when both username and password are given;
                    // otherwise SmtpClient keeps its default credentials setting.
                    if (!username.IsNullOrEmpty() && !password.IsNullOrEmpty())
                    {
                        smtpClient.UseDefaultCredentials = false;
                        smtpClient.Credentials = new NetworkCredential(username, password);
                    }

                    smtpClient.Send(mailMessage);
                }
            }
        }

        /// <summary>
        /// Example: "&lt;p&gt;Hi&lt;br/&gt;there&lt;/p&gt;" becomes "&lt;p&gt;Hi\nthere&lt;/p&gt;",
        /// then "&lt;p&gt;Hi\nthere\n", then "Hi\nthere\n", and after trimming "Hi\nthere".
        /// Entities are decoded only after tags are removed, so encoded text such as
        /// "&amp;lt;b&amp;gt;" ends up as a literal "&lt;b&gt;" instead of being stripped.
        /// </summary>
        private static string StripHtmlTags(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }

            var text = Regex.Replace(html, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "</(?:p|div|tr|li|h[1-6])>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            // Runs of three or more newlines collapse to a single blank line.
            text = Regex.Replace(text, @"\n{3,}", "\n\n");

            return text.Trim();
        }
    }
}
