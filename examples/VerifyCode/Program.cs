/*
 * Example for eltadex.Forms.VerifyCodeForm: draws a captcha image, shows the dialog with it and
 * prints the code typed into it (type it and press Enter).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using eltadex.Forms;

namespace Examples
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Bitmap image = new Bitmap(121, 61);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.DrawString(new Random().Next(1000, 10000).ToString(), new Font(FontFamily.GenericSansSerif, 24), Brushes.DarkBlue, 8, 10);
            }
            VerifyCodeForm form = new VerifyCodeForm();
            form.VerifyImage = image;
            Application.Run(form);
            Console.WriteLine("验证码: " + form.VerifyCode);
        }
    }
}
