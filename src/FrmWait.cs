/*
 * Shows a "please wait" window on its own background thread while the calling thread keeps
 * working. Start stores the parent form and text in static fields, starts a thread running
 * ShowForm, and polls until the form's handle exists. ShowForm builds the form, centres it over
 * the parent and blocks in ShowDialog. Stop and SetInfo use Invoke to run Close and text updates
 * on the form's thread when called from another thread. Start first closes a window that is
 * already running.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace DiskGarden
{
	public class FrmWait : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label txtInfo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// These statics are shared by the caller's thread and the dialog thread; ShowForm assigns
        /// frmWait on the dialog thread.
        /// </summary>
        protected static FrmWait frmWait;
        protected static Form frmParent;
        protected static Thread thread;
        protected static string infoText;

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

		// Wymagane przez Projektanta formularzy systemu Windows
		private void InitializeComponent()
		{
            this.txtInfo = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtInfo
            // 
            this.txtInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.txtInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtInfo.Location = new System.Drawing.Point(114, 6);
            this.txtInfo.Margin = new System.Windows.Forms.Padding(0);
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.Size = new System.Drawing.Size(405, 104);
            this.txtInfo.TabIndex = 0;
            this.txtInfo.Text = "Proszę czekać, trwa katalogowanie...";
            this.txtInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(104, 104);
            this.panel1.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DiskGarden.Properties.Resources.search;
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 100);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // FrmWait
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(139)))), ((int)(((byte)(184)))));
            this.ClientSize = new System.Drawing.Size(525, 115);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWait";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Proszę czekać";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        public string InfoText
        {
            get { return txtInfo.Text; }         
            set { 
                txtInfo.Text = value; 
                // Invalidate plus DoEvents make the label repaint at once, even when the setter
                // runs inside a busy loop.
                txtInfo.Invalidate();
                Application.DoEvents();
            }
        }

		private System.ComponentModel.IContainer components = null;


        public FrmWait()
		{
			//
			// Wymagane dla obsługi Projektanta formularzy systemu Windows
			//
			InitializeComponent();
		
			Localize();
		}


        // Ustawienie tekstów w bieżącym języku
        private void Localize()
        {
            Locale locale = Locale.GetInstance();
            this.Text = locale.PleaseWait;
            txtInfo.Text = locale.PleaseWaitCataloguing;
        }


		// To rozwiązuje kłopot delegata
		private delegate void CloseForm();
		private delegate void SetInfoCallback(string info);


        private static void ShowForm()
		{
			Application.DoEvents();
            frmWait = new FrmWait(); // odwołanie statyczne
			
			// Pozycja formy wyśrodkowana w poziomie i pionie okna głównego
            if (frmParent != null)
            {
                // Example: parent Top 100, Height 600 and form Height 140 give 100 + 300 - 70 =
                // 330, so both centres line up.
                frmWait.Top = frmParent.Top + frmParent.Height / 2 - frmWait.Height / 2;
                frmWait.Left = frmParent.Left + frmParent.Width / 2 - frmWait.Width / 2;
            }
            else
            {
                // The form's StartPosition is otherwise Manual, so Top and Left are used only when
                // a parent exists.
                frmWait.StartPosition = FormStartPosition.CenterScreen;
            }

			// Tekst informacujny
            frmWait.InfoText = infoText;

            // This blocks the dialog thread in its own message loop until Close, and the thread
            // ends when it returns.
            frmWait.ShowDialog();
        }


        public static void Start( Form frmParent )
        {
            Start(frmParent, Locale.GetInstance().PleaseWaitCataloguing);
        }


        // Zawiadomienie
        public static void Start( Form frmParent, string info ) 
		{
            if (IsStarted()) Stop();

            FrmWait.frmParent = frmParent;
            infoText = info;

            thread = new Thread(new ThreadStart(ShowForm));
            // As a background thread, a window that is never stopped does not keep the process
            // alive.
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.AboveNormal;
            thread.SetApartmentState(ApartmentState.MTA); // tak musi być, żeby nie było błędów!
            thread.Start(); // start metodą delegata

            // Waits for the window, so that a Stop right after a short scan finds it and closes it.
            while (thread.IsAlive && (frmWait == null || !frmWait.IsHandleCreated))
                Thread.Sleep(10);
        }
        

        public static void Stop()
		{
			if (frmWait != null)
			{
				// To co nam pozwala wykonywać metode od innego wątku
				if( frmWait.InvokeRequired )
					frmWait.Invoke( new CloseForm(frmWait.Close), null ); 
				else frmWait.Close();

				// Clearing the fields makes IsStarted false, so the next Start builds a fresh
				// window.
				frmWait = null;
                frmParent = null;
                thread = null;
			}
		}


        public static void SetInfo( string info )
		{
			if (frmWait != null)
			{
				// To co nam pozwala wykonywać metode od innego wątku
				if( frmWait.InvokeRequired )
					frmWait.Invoke( new SetInfoCallback(SetInfo), new object[] {info} ); 
				else
					frmWait.InfoText = info;
			}
        }


        public static bool IsStarted()
        {  
			return ( thread != null && frmWait != null);
        }
	}
}
