namespace TeldaRia.App.BaseAnswer
{
    partial class FrmAnswerDetail
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.Name = "FrmAnswerDetail";
        }
    }
}
