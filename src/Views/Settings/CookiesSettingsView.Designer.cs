using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views.Settings
{
    partial class CookiesSettingsView
    {
        private IContainer components;
        private TableLayoutPanel tlpMain;
        private TextBox txtSearchAvailable;
        private TextBox txtSearchKept;
        private ListView lvAvailable;
        private ColumnHeader colAvailable;
        private ListView lvKept;
        private ColumnHeader colKept;
        private FlowLayoutPanel flpArrows;
        private Button btnKeep;
        private Button btnRemove;
        private Button btnRefresh;
        private Label lblStatus;
        private ContextMenuStrip cmsAvailable;
        private ToolStripMenuItem miSelectAllAvailable;
        private ToolStripMenuItem miKeep;
        private ToolStripSeparator sepAvailable;
        private ToolStripMenuItem miDelete;
        private ContextMenuStrip cmsKept;
        private ToolStripMenuItem miSelectAllKept;
        private ToolStripMenuItem miRemove;
        private ToolStripSeparator sepKept;
        private ToolStripMenuItem miImport;
        private ToolStripMenuItem miExport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            tlpMain = new TableLayoutPanel();
            txtSearchAvailable = new TextBox();
            txtSearchKept = new TextBox();
            lvAvailable = new ListView();
            colAvailable = new ColumnHeader();
            cmsAvailable = new ContextMenuStrip(components);
            miSelectAllAvailable = new ToolStripMenuItem();
            sepAvailable = new ToolStripSeparator();
            miKeep = new ToolStripMenuItem();
            miDelete = new ToolStripMenuItem();
            lvKept = new ListView();
            colKept = new ColumnHeader();
            cmsKept = new ContextMenuStrip(components);
            miSelectAllKept = new ToolStripMenuItem();
            sepKept = new ToolStripSeparator();
            miRemove = new ToolStripMenuItem();
            miImport = new ToolStripMenuItem();
            miExport = new ToolStripMenuItem();
            flpArrows = new FlowLayoutPanel();
            btnKeep = new Button();
            btnRemove = new Button();
            btnRefresh = new Button();
            lblStatus = new Label();
            tlpMain.SuspendLayout();
            cmsAvailable.SuspendLayout();
            cmsKept.SuspendLayout();
            flpArrows.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 3;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 66F));
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpMain.Controls.Add(txtSearchAvailable, 0, 0);
            tlpMain.Controls.Add(txtSearchKept, 2, 0);
            tlpMain.Controls.Add(lvAvailable, 0, 1);
            tlpMain.Controls.Add(lvKept, 2, 1);
            tlpMain.Controls.Add(flpArrows, 1, 1);
            tlpMain.Controls.Add(btnRefresh, 0, 2);
            tlpMain.Controls.Add(lblStatus, 1, 2);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Location = new Point(0, 0);
            tlpMain.Name = "tlpMain";
            tlpMain.Padding = new Padding(8);
            tlpMain.RowCount = 3;
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 31F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 37F));
            tlpMain.Size = new Size(548, 387);
            tlpMain.TabIndex = 0;
            // 
            // txtSearchAvailable
            // 
            txtSearchAvailable.Dock = DockStyle.Fill;
            txtSearchAvailable.Location = new Point(8, 8);
            txtSearchAvailable.Margin = new Padding(0, 0, 0, 6);
            txtSearchAvailable.Name = "txtSearchAvailable";
            txtSearchAvailable.Size = new Size(233, 20);
            txtSearchAvailable.TabIndex = 0;
            txtSearchAvailable.TextChanged += Search_TextChanged;
            // 
            // txtSearchKept
            // 
            txtSearchKept.Dock = DockStyle.Fill;
            txtSearchKept.Location = new Point(307, 8);
            txtSearchKept.Margin = new Padding(0, 0, 0, 6);
            txtSearchKept.Name = "txtSearchKept";
            txtSearchKept.Size = new Size(233, 20);
            txtSearchKept.TabIndex = 3;
            txtSearchKept.TextChanged += Search_TextChanged;
            // 
            // lvAvailable
            // 
            lvAvailable.Columns.AddRange(new[] { colAvailable });
            lvAvailable.ContextMenuStrip = cmsAvailable;
            lvAvailable.Dock = DockStyle.Fill;
            lvAvailable.FullRowSelect = true;
            lvAvailable.HideSelection = false;
            lvAvailable.Location = new Point(8, 39);
            lvAvailable.Margin = new Padding(0);
            lvAvailable.Name = "lvAvailable";
            lvAvailable.Size = new Size(233, 303);
            lvAvailable.TabIndex = 1;
            lvAvailable.UseCompatibleStateImageBehavior = false;
            lvAvailable.View = View.Details;
            lvAvailable.DoubleClick += LvAvailable_DoubleClick;
            lvAvailable.MouseDown += CookieList_MouseDown;
            // 
            // colAvailable
            // 
            colAvailable.Text = "Cookies found";
            colAvailable.Width = 228;
            // 
            // cmsAvailable
            // 
            cmsAvailable.Items.AddRange(new ToolStripItem[] { miSelectAllAvailable, sepAvailable, miKeep, miDelete });
            cmsAvailable.Name = "cmsAvailable";
            cmsAvailable.Size = new Size(121, 76);
            cmsAvailable.Opening += CookieMenu_Opening;
            // 
            // miSelectAllAvailable
            // 
            miSelectAllAvailable.Name = "miSelectAllAvailable";
            miSelectAllAvailable.Size = new Size(120, 22);
            miSelectAllAvailable.Text = "Select all";
            miSelectAllAvailable.Click += SelectAll_Click;
            // 
            // sepAvailable
            // 
            sepAvailable.Name = "sepAvailable";
            sepAvailable.Size = new Size(117, 6);
            // 
            // miKeep
            // 
            miKeep.Name = "miKeep";
            miKeep.Size = new Size(120, 22);
            miKeep.Text = "Keep";
            miKeep.Click += BtnKeep_Click;
            // 
            // miDelete
            // 
            miDelete.Name = "miDelete";
            miDelete.Size = new Size(120, 22);
            miDelete.Text = "Delete";
            miDelete.Click += DeleteSelected_Click;
            // 
            // lvKept
            // 
            lvKept.Columns.AddRange(new[] { colKept });
            lvKept.ContextMenuStrip = cmsKept;
            lvKept.Dock = DockStyle.Fill;
            lvKept.FullRowSelect = true;
            lvKept.HideSelection = false;
            lvKept.Location = new Point(307, 39);
            lvKept.Margin = new Padding(0);
            lvKept.Name = "lvKept";
            lvKept.Size = new Size(233, 303);
            lvKept.TabIndex = 4;
            lvKept.UseCompatibleStateImageBehavior = false;
            lvKept.View = View.Details;
            lvKept.DoubleClick += LvKept_DoubleClick;
            lvKept.MouseDown += CookieList_MouseDown;
            // 
            // colKept
            // 
            colKept.Text = "Cookies to keep";
            colKept.Width = 228;
            // 
            // cmsKept
            // 
            cmsKept.Items.AddRange(new ToolStripItem[] { miSelectAllKept, sepKept, miRemove, miImport, miExport });
            cmsKept.Name = "cmsKept";
            cmsKept.Size = new Size(121, 98);
            cmsKept.Opening += CookieMenu_Opening;
            // 
            // miSelectAllKept
            // 
            miSelectAllKept.Name = "miSelectAllKept";
            miSelectAllKept.Size = new Size(120, 22);
            miSelectAllKept.Text = "Select all";
            miSelectAllKept.Click += SelectAll_Click;
            // 
            // sepKept
            // 
            sepKept.Name = "sepKept";
            sepKept.Size = new Size(117, 6);
            // 
            // miRemove
            // 
            miRemove.Name = "miRemove";
            miRemove.Size = new Size(120, 22);
            miRemove.Text = "Remove";
            miRemove.Click += BtnRemove_Click;
            // 
            // miImport
            // 
            miImport.Name = "miImport";
            miImport.Size = new Size(120, 22);
            miImport.Text = "Import...";
            miImport.Click += Import_Click;
            // 
            // miExport
            // 
            miExport.Name = "miExport";
            miExport.Size = new Size(120, 22);
            miExport.Text = "Export...";
            miExport.Click += Export_Click;
            // 
            // flpArrows
            // 
            flpArrows.Anchor = AnchorStyles.None;
            flpArrows.AutoSize = true;
            flpArrows.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flpArrows.Controls.Add(btnKeep);
            flpArrows.Controls.Add(btnRemove);
            flpArrows.FlowDirection = FlowDirection.TopDown;
            flpArrows.Location = new Point(247, 160);
            flpArrows.Margin = new Padding(0);
            flpArrows.Name = "flpArrows";
            flpArrows.Size = new Size(54, 61);
            flpArrows.TabIndex = 2;
            flpArrows.WrapContents = false;
            // 
            // btnKeep
            // 
            btnKeep.Location = new Point(3, 0);
            btnKeep.Margin = new Padding(3, 0, 3, 5);
            btnKeep.Name = "btnKeep";
            btnKeep.Size = new Size(48, 28);
            btnKeep.TabIndex = 0;
            btnKeep.Text = "→";
            btnKeep.UseVisualStyleBackColor = true;
            btnKeep.Click += BtnKeep_Click;
            // 
            // btnRemove
            // 
            btnRemove.Location = new Point(3, 33);
            btnRemove.Margin = new Padding(3, 0, 3, 0);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(48, 28);
            btnRemove.TabIndex = 1;
            btnRemove.Text = "←";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += BtnRemove_Click;
            // 
            // btnRefresh
            // 
            btnRefresh.Anchor = AnchorStyles.Left;
            btnRefresh.Location = new Point(8, 347);
            btnRefresh.Margin = new Padding(0);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new Size(94, 27);
            btnRefresh.TabIndex = 5;
            btnRefresh.Text = "Refresh";
            btnRefresh.UseVisualStyleBackColor = true;
            btnRefresh.Click += BtnRefresh_Click;
            // 
            // lblStatus
            // 
            lblStatus.AutoEllipsis = true;
            tlpMain.SetColumnSpan(lblStatus, 2);
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.ForeColor = SystemColors.GrayText;
            lblStatus.Location = new Point(247, 342);
            lblStatus.Margin = new Padding(6, 0, 0, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(293, 37);
            lblStatus.TabIndex = 6;
            lblStatus.TextAlign = ContentAlignment.MiddleRight;
            // 
            // CookiesSettingsView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tlpMain);
            Name = "CookiesSettingsView";
            Size = new Size(548, 387);
            Resize += CookiesSettingsView_Resize;
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            cmsAvailable.ResumeLayout(false);
            cmsKept.ResumeLayout(false);
            flpArrows.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
