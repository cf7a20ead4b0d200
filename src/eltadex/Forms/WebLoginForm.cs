/*
 * Hosts an embedded browser that opens LoginUrl when the form loads. The form closes itself once a
 * loaded page's address begins with CloseUrl, storing that address in ReturnUrl. The close, cookie
 * and body helpers can be called from other threads; each uses Invoke to run on the form's UI
 * thread when required.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace eltadex.Forms {
  public class WebLoginForm : Form {
    public string LoginUrl ;
    public string CloseUrl ;
    public string ReturnUrl ;
    public WebBrowser Browser ;
    private IContainer components ;
    public WebLoginForm () {
      InitializeComponent ();
    }
    private void OnFormLoad ( object sender, EventArgs e ) {
      Browser = new WebBrowser ();
      Browser.Visible = true;
      Browser.Parent = this;
      Browser.Dock = DockStyle.Fill;
      Browser.ScriptErrorsSuppressed = true;
      Browser.DocumentCompleted += OnDocumentCompleted;
      // Browser is created only here, so the cookie and body helpers need the form to have loaded
      // first.
      Browser.Navigate ( LoginUrl );
    }
    private void OnDocumentCompleted ( object sender, WebBrowserDocumentCompletedEventArgs e ) {
      // Because this is a prefix match, the closing page may carry any query string, and the full
      // address is kept in ReturnUrl for the caller.
      if ( e.Url.ToString ().StartsWith ( CloseUrl ) ) {
        ReturnUrl = e.Url.ToString ();
        Close ();
      }
    }
    public void CloseWindow () {
      if ( InvokeRequired )
        Invoke ( new MethodInvoker ( CloseInvoked ) );
      else
        Close ();
    }
    public string GetCookiesHeader () {
      if ( InvokeRequired ) {
        string result = "";
        // Invoke blocks until the delegate has run, so result already holds the cookie string when
        // it is returned.
        Invoke ( new MethodInvoker ( () => result = Browser.Document.Cookie) );
        return result;
      }
      return Browser.Document.Cookie;
    }
    public string GetDocumentBody () {
      if ( InvokeRequired ) {
        string result = "";
        Invoke ( new MethodInvoker ( () => result = Browser.Document.Body.InnerHtml) );
        return result;
      }
      return Browser.Document.Body.InnerHtml;
    }
    protected override void Dispose ( bool disposing ) {
      if ( disposing && ( components != null ) )
        components.Dispose ();
      base.Dispose ( disposing );
    }
    private void InitializeComponent () {
      SuspendLayout ();
      AutoScaleDimensions = new System.Drawing.SizeF ( 6F, 12F );
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size ( 1008, 562 );
      Name = MemoryHooks.NativeMemoryHook.DecryptResourceString ( 2234 );
      Text = MemoryHooks.NativeMemoryHook.DecryptResourceString ( 2262 );
      Load += OnFormLoad;
      ResumeLayout ( false );
    }
    private void CloseInvoked () {
      Close ();
    }
  }
}
