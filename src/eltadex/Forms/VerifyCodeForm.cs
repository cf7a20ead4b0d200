/*
 * A small top-most dialog that shows a captcha image and lets the user type its text. The caller
 * sets VerifyImage before showing the form; Load copies it into the picture box and focuses the
 * text box. Pressing Enter with non-empty text stores the text in VerifyCode and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace eltadex.Forms
{
	public class VerifyCodeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox imgVerify;
        private System.Windows.Forms.TextBox txtVerify;
        public Image VerifyImage;
        private string verifyCode;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;
        public string VerifyCode
        {
            get
            {
                return verifyCode;
            }
            // Only the Enter handler sets the code, so it stays null if the dialog is closed any
            // other way.
            private set
            {
                verifyCode = value;
            }
        }

		public VerifyCodeForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
        }
        

        //加载时设置
        private void VerifyCodeFormLoad(object sender, EventArgs e)
        {
            this.txtVerify.Focus();
            this.imgVerify.Image = VerifyImage;
        }

        //按下回车键
        private void txtVerifyKeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the carriage return that Enter sends; while the box is empty, Enter
            // does nothing.
            if (e.KeyChar == 13 && this.txtVerify.Text.Length!=0)
            {
                this.VerifyCode = this.txtVerify.Text;
                this.Close();
            }
        }
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.imgVerify = new System.Windows.Forms.PictureBox();
            this.txtVerify = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgVerify)).BeginInit();
            this.SuspendLayout();
            // 
            // imgVerify
            // 
            this.imgVerify.Location = new System.Drawing.Point(69, 32);
            this.imgVerify.Name = "imgVerify";
            this.imgVerify.Size = new System.Drawing.Size(121, 61);
            this.imgVerify.TabIndex = 0;
            this.imgVerify.TabStop = false;
            // 
            // txtVerify
            // 
            this.txtVerify.Font = new System.Drawing.Font("Times New Roman", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtVerify.Location = new System.Drawing.Point(69, 99);
            this.txtVerify.Name = "txtVerify";
            this.txtVerify.Size = new System.Drawing.Size(121, 31);
            this.txtVerify.TabIndex = 1;
            this.txtVerify.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtVerify.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtVerifyKeyPress);
            // 
            // VerifyCodeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 168);
            this.Controls.Add(this.txtVerify);
            this.Controls.Add(this.imgVerify);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VerifyCodeForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "   ";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.VerifyCodeFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.imgVerify)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
