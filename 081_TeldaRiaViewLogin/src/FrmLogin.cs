using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Control;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.View;
using TeldaRia.View.Login.Models;
using TeldaRia.View.Login.ViewModels;

namespace TeldaRia.View.Login
{
    /// <summary>
    /// 登录: checks the fields (LoginModelVM), signs the teacher in through IAuthenticate, and
    /// remembers the account; a refusal shows the message the sign-in gives.
    /// </summary>
    [Export(typeof(ILoginView))]
    public class FrmLogin : Form, ILoginView
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FrmLogin));
        private readonly LoginModelVM _vm = new LoginModelVM();
        private readonly TextBox _txtAccount = new TextBox { Location = new Point(90, 30), Width = 200 };
        private readonly TextBox _txtPassword = new TextBox { Location = new Point(90, 70), Width = 200, UseSystemPasswordChar = true };
        private readonly CheckBox _chkRemember = new CheckBox { Text = "记住密码", Location = new Point(90, 105), AutoSize = true };
        private readonly Button _btnLogin = new Button { Text = "登录", Location = new Point(90, 140), Size = new Size(200, 36) };
        private readonly LinkLabel _lnkPassword = new LinkLabel { Text = "忘记密码?", Location = new Point(220, 107), AutoSize = true };

        [Import(typeof(IAuthenticate))]
        public IAuthenticate Authenticate { get; set; }

        public FrmLogin()
        {
            Text = "登录";
            Name = "Login";
            ClientSize = new Size(360, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { new Label { Text = "账号", Location = new Point(30, 33), AutoSize = true }, _txtAccount,
                new Label { Text = "密码", Location = new Point(30, 73), AutoSize = true }, _txtPassword, _chkRemember, _lnkPassword, _btnLogin });
            AcceptButton = _btnLogin;
            _btnLogin.Click += (s, e) => Login(_txtAccount.Text, _txtPassword.Text);
            _lnkPassword.LinkClicked += (s, e) => FindPassword();
            Reset();
        }

        public string ViewName
        {
            get { return Name; }
        }

        public void ShowView(params object[] paramters)
        {
            Show();
        }

        public void HideView()
        {
            Hide();
        }

        public bool CloseView(params object[] paramters)
        {
            Close();
            return true;
        }

        public void Reset()
        {
            var saved = _vm.GetAccountFromFile();
            _txtAccount.Text = saved?.Account ?? "";
            _chkRemember.Checked = saved != null && saved.RememberPassword;
            _txtPassword.Text = _chkRemember.Checked ? saved.Password : "";
        }

        public void Login(string userName, string password, params string[] otherParameters)
        {
            _vm.Account = userName;
            _vm.Password = password;
            // CheckLoginInfo prompts for the first empty field and empties it, so IsNull then tells.
            _vm.CheckLoginInfo();
            if (_vm.IsNull())
                return;
            var message = Authenticate.Authenticate(_vm.Account, _vm.Password);
            if (!true.Equals(message.result))
            {
                MessageBoxEx.Show(message.error as string, 240, 48);
                return;
            }
            _vm.RememberPassword = _chkRemember.Checked ? 1 : 0;
            _vm.SaveAccountToFile(new UserModel { Account = _vm.Account, Password = _chkRemember.Checked ? _vm.Password : null, RememberPassword = _chkRemember.Checked });
            DialogResult = DialogResult.OK;
        }

        public void LoginOut()
        {
            Authenticate.Logout();
            GlobalVariant.SetValue<app_user>(GlobalObjDefine.UserInfo, null);
            Reset();
        }

        private void FindPassword()
        {
            try
            {
                new FrmPassword().ShowDialog(this);
            }
            catch (Exception ex)
            {
                log.Error("无法打开找回密码窗口.", ex);
            }
        }
    }
}
