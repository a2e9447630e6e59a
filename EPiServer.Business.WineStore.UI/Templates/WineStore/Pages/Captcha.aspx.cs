/*
 * Serves a CAPTCHA image as GIF. It paints a 122x20 hatched background and draws eight characters
 * chosen with a cryptographic random generator, each in a randomly picked font and offset. It then
 * stores the drawn text in session under "captcha" and writes the image to the response. Character
 * choice goes through GetSecureIndex, while font and position jitter use an ordinary Random.
 */
using System;
using System.Drawing;
using System.Text;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public class Captcha : System.Web.UI.Page
    {
        /// <summary>
        /// Characters are drawn only from this pool; GetSecureIndex picks positions within its
        /// length.
        /// </summary>
        private const string CAPTCHA_STRING = "0123456789abcdefghijklmnopqrstuvxyzABCDEFGHIJKLMNOPQRSTUVXYZ";

        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string[] randomFonts = { "Arial", "Verdana", "Times New Roman" };
            using (Bitmap objBitmap = new Bitmap(122, 20))
            using (Graphics g = Graphics.FromImage(objBitmap))
            using (RandomNumberGenerator secureRandom = RandomNumberGenerator.Create())
            {
                // Create a hatch style background
                HatchBrush hatchBrush = new HatchBrush(HatchStyle.DottedDiamond,
                    Color.White, Color.Silver);
                // A fresh Graphics has an infinite clip region, so this fill covers the whole
                // bitmap.
                g.FillRegion(hatchBrush, g.Clip);
                hatchBrush.Dispose();

                // Generate random string
                StringBuilder randomString = new StringBuilder();
                Random rand = new Random();
                float x = 0;
                // Eight characters are drawn; x advances by each measured width plus up to 4
                // pixels of jitter.
                for (int i = 0; i < 8; ++i)
                {
                    string sChar = CAPTCHA_STRING[GetSecureIndex(secureRandom, CAPTCHA_STRING.Length)].ToString();
                    randomString.Append(sChar);

                    // Convert string chars into bitmap
                    Font newFont = new Font(randomFonts[rand.Next(randomFonts.Length)], 10,
                        FontStyle.Bold | FontStyle.Italic);
                    // Measured before drawing so the next character starts past this one's width.
                    SizeF charSize = g.MeasureString(sChar, newFont);
                    // Horizontal jitter is 0 to 4 pixels and vertical jitter 0 to 3. Only the
                    // measured width, not the jitter, is added to x.
                    g.DrawString(sChar, newFont, Brushes.Chocolate, x + rand.Next(0, 5), rand.Next(0, 4));
                    x += charSize.Width;
                    newFont.Dispose();
                }

                // Store the captcha string in the session
                Session["captcha"] = randomString.ToString();

                // Output the captcha image content
                Response.ContentType = "image/GIF";
                // Session is written before the image, so the stored text matches the image in
                // this response.
                objBitmap.Save(Response.OutputStream, ImageFormat.Gif);
            }
        }

        private static int GetSecureIndex(RandomNumberGenerator secureRandom, int length)
        {
            byte[] bytes = new byte[4];
            secureRandom.GetBytes(bytes);
            // Four random bytes form an unsigned 32-bit value reduced modulo length, giving an
            // index from 0 to length - 1. For example, 130 with length 60 gives 10.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)length);
        }
    }
}
