/*
 * The main window of a disk catalog program. It keeps one RootNode tree of categories, disks,
 * directories and files, bound to a tree view, and shows the selected container's children in a
 * list view. The menu bar, toolbar and context menu each route their clicks to shared handlers,
 * which then call private workers such as OpenFile, AddDisk or DeleteSelected. Those workers read
 * the current node through SelectedNode, which depends on which view has focus. So each worker
 * captures that node before it opens a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using DiskGarden.GUI;

namespace DiskGarden
{
    public class FrmMain : Form
    {
        /// <summary>
        /// OpenFile and SaveAsFile assign this filter or xmlBackupFilter before every dialog, so
        /// the filter and extension set in InitializeComponent are replaced on first use.
        /// </summary>
        const string catalogFilter = "Persian Disk Catalog .PDC|*.pdc";
        const string xmlBackupFilter = "Persian Disk Catalog Import/Export Backup XML.GZ|*.xml.gz";
        
        private System.ComponentModel.IContainer components = null;
        
        private ToolStripButton tbtnFind;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tbtnProperties;
        private ToolStripButton tbtnDelete;
        private ToolStripButton tbtnAddDisk;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tbtnSave;
        private ToolStripButton tbtnOpen;
        private ToolStripButton tbtnNew;
        private ToolStripMenuItem miFind;
        private ToolStripSeparator miLine2;
        private ToolStripStatusLabel statusLabel;
        private StatusStrip statusStrip;
        private ToolStripMenuItem miProperties;
        private SaveFileDialog saveDialog;
        private OpenFileDialog openDialog;
        private ColumnHeader columnHeaderSize;
        private ColumnHeader columnHeaderDate;
        private ColumnHeader columnHeaderName;
        private ListView listView;
        private MyTreeView treeView;
        private ToolStripMenuItem miDelete;
        private ToolStripMenuItem miAddDisk;
        private ToolStripMenuItem miEdit;
        private MenuStrip menuMain;
        private SplitContainer splitContainer1;
        private ToolStrip toolBar;
        private ToolStripMenuItem miExit;
        private ToolStripSeparator miLine1;
        private ToolStripMenuItem miSaveAs;
        private ToolStripMenuItem miSave;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem miNew;
        private ToolStripMenuItem miFile;
        private ContextMenuStrip menuNode;
        private ToolStripMenuItem miAddCategory;
        private ToolStripMenuItem miRefresh;
        private ToolStripMenuItem mi_AddCategory;
        private ToolStripMenuItem mi_AddDisk;
        private ToolStripSeparator mi_Line1;
        private ToolStripMenuItem mi_Properties;
        private ToolStripMenuItem mi_Delete;
        private ToolStripSeparator mi_Line2;
        private ToolStripMenuItem mi_Refresh;
        private ToolStripButton tbtnAddCategory;
        private ToolStripMenuItem miImportXML;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem miExportXML;
        private ToolStripMenuItem mi_Find;
        private ToolStripMenuItem abourToolStripMenuItem;

        /// <summary>
        /// Backing field for the root property; it is assigned only through that property's setter.
        /// </summary>
        private RootNode _root;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The menu item, toolbar button and context menu item for each action share one Click
        /// handler, so miSave_Click serves both miSave and tbtnSave. Localize, called right after
        /// this, replaces the texts set here. mi_Refresh starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miNew = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.miSave = new System.Windows.Forms.ToolStripMenuItem();
            this.miSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miImportXML = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportXML = new System.Windows.Forms.ToolStripMenuItem();
            this.miLine1 = new System.Windows.Forms.ToolStripSeparator();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddDisk = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.miLine2 = new System.Windows.Forms.ToolStripSeparator();
            this.miFind = new System.Windows.Forms.ToolStripMenuItem();
            this.miRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.abourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.tbtnNew = new System.Windows.Forms.ToolStripButton();
            this.tbtnOpen = new System.Windows.Forms.ToolStripButton();
            this.tbtnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnAddCategory = new System.Windows.Forms.ToolStripButton();
            this.tbtnAddDisk = new System.Windows.Forms.ToolStripButton();
            this.tbtnDelete = new System.Windows.Forms.ToolStripButton();
            this.tbtnProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnFind = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            this.menuNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mi_AddCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_AddDisk = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_Line1 = new System.Windows.Forms.ToolStripSeparator();
            this.mi_Properties = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_Line2 = new System.Windows.Forms.ToolStripSeparator();
            this.mi_Find = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_Refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.openDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveDialog = new System.Windows.Forms.SaveFileDialog();
            this.treeView = new MyTreeView();
            this.menuMain.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.toolBar.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.menuNode.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miEdit,
            this.abourToolStripMenuItem});
            this.menuMain.Location = new System.Drawing.Point(0, 0);
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(716, 24);
            this.menuMain.TabIndex = 0;
            this.menuMain.Text = "mainMenu";
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNew,
            this.miOpen,
            this.miSave,
            this.miSaveAs,
            this.toolStripSeparator3,
            this.miImportXML,
            this.miExportXML,
            this.miLine1,
            this.miExit});
            this.miFile.Name = "miFile";
            this.miFile.Size = new System.Drawing.Size(34, 20);
            this.miFile.Text = "Plik";
            // 
            // miNew
            // 
            this.miNew.Image = global::DiskGarden.Properties.Resources.page_white_star;
            this.miNew.Name = "miNew";
            this.miNew.Size = new System.Drawing.Size(153, 22);
            this.miNew.Text = "Nowy";
            this.miNew.Click += new System.EventHandler(this.miNew_Click);
            // 
            // miOpen
            // 
            this.miOpen.Image = global::DiskGarden.Properties.Resources.folder_database;
            this.miOpen.Name = "miOpen";
            this.miOpen.Size = new System.Drawing.Size(153, 22);
            this.miOpen.Text = "Otwórz";
            this.miOpen.Click += new System.EventHandler(this.miOpen_Click);
            // 
            // miSave
            // 
            this.miSave.Image = global::DiskGarden.Properties.Resources.disk;
            this.miSave.Name = "miSave";
            this.miSave.Size = new System.Drawing.Size(153, 22);
            this.miSave.Text = "Zapisz";
            this.miSave.Click += new System.EventHandler(this.miSave_Click);
            // 
            // miSaveAs
            // 
            this.miSaveAs.Image = global::DiskGarden.Properties.Resources.disk_multiple;
            this.miSaveAs.Name = "miSaveAs";
            this.miSaveAs.Size = new System.Drawing.Size(153, 22);
            this.miSaveAs.Text = "Zapisz jako...";
            this.miSaveAs.Click += new System.EventHandler(this.miSaveAs_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(150, 6);
            // 
            // miImportXML
            // 
            this.miImportXML.Name = "miImportXML";
            this.miImportXML.Size = new System.Drawing.Size(153, 22);
            this.miImportXML.Text = "Import from XML";
            this.miImportXML.Click += new System.EventHandler(this.miImportXML_Click);
            // 
            // miExportXML
            // 
            this.miExportXML.Name = "miExportXML";
            this.miExportXML.Size = new System.Drawing.Size(153, 22);
            this.miExportXML.Text = "Export to XML";
            this.miExportXML.Click += new System.EventHandler(this.miExportXML_Click);
            // 
            // miLine1
            // 
            this.miLine1.Name = "miLine1";
            this.miLine1.Size = new System.Drawing.Size(150, 6);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(153, 22);
            this.miExit.Text = "Wyjście";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miEdit
            // 
            this.miEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddCategory,
            this.miAddDisk,
            this.miDelete,
            this.miProperties,
            this.miLine2,
            this.miFind,
            this.miRefresh});
            this.miEdit.ImageTransparentColor = System.Drawing.Color.Purple;
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(51, 20);
            this.miEdit.Text = "Edycja";
            // 
            // miAddCategory
            // 
            this.miAddCategory.Image = global::DiskGarden.Properties.Resources.database_add;
            this.miAddCategory.Name = "miAddCategory";
            this.miAddCategory.Size = new System.Drawing.Size(150, 22);
            this.miAddCategory.Text = "Dodaj kategorię";
            this.miAddCategory.Click += new System.EventHandler(this.miAddCategory_Click);
            // 
            // miAddDisk
            // 
            this.miAddDisk.Image = global::DiskGarden.Properties.Resources.cd_add;
            this.miAddDisk.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miAddDisk.ImageTransparentColor = System.Drawing.Color.DarkGreen;
            this.miAddDisk.Name = "miAddDisk";
            this.miAddDisk.Size = new System.Drawing.Size(150, 22);
            this.miAddDisk.Text = "Dodaj dysk";
            this.miAddDisk.Click += new System.EventHandler(this.miAddDisk_Click);
            // 
            // miDelete
            // 
            this.miDelete.Image = global::DiskGarden.Properties.Resources.cross;
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(150, 22);
            this.miDelete.Text = "Usuń";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // miProperties
            // 
            this.miProperties.Image = global::DiskGarden.Properties.Resources.script_edit;
            this.miProperties.Name = "miProperties";
            this.miProperties.Size = new System.Drawing.Size(150, 22);
            this.miProperties.Text = "Własciwości";
            this.miProperties.Click += new System.EventHandler(this.miProperties_Click);
            // 
            // miLine2
            // 
            this.miLine2.Name = "miLine2";
            this.miLine2.Size = new System.Drawing.Size(147, 6);
            // 
            // miFind
            // 
            this.miFind.Image = global::DiskGarden.Properties.Resources.magnifier;
            this.miFind.Name = "miFind";
            this.miFind.Size = new System.Drawing.Size(150, 22);
            this.miFind.Text = "Szukaj";
            this.miFind.Click += new System.EventHandler(this.miFind_Click);
            // 
            // miRefresh
            // 
            this.miRefresh.Image = global::DiskGarden.Properties.Resources.arrow_refresh;
            this.miRefresh.Name = "miRefresh";
            this.miRefresh.Size = new System.Drawing.Size(150, 22);
            this.miRefresh.Text = "Odswież";
            this.miRefresh.Click += new System.EventHandler(this.miRefresh_Click);
            // 
            // abourToolStripMenuItem
            // 
            this.abourToolStripMenuItem.Name = "abourToolStripMenuItem";
            this.abourToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.abourToolStripMenuItem.Text = "About";
            this.abourToolStripMenuItem.Click += new System.EventHandler(this.abourToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 376);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(716, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(16, 17);
            this.statusLabel.Text = "   ";
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolBar
            // 
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnNew,
            this.tbtnOpen,
            this.tbtnSave,
            this.toolStripSeparator1,
            this.tbtnAddCategory,
            this.tbtnAddDisk,
            this.tbtnDelete,
            this.tbtnProperties,
            this.toolStripSeparator2,
            this.tbtnFind});
            this.toolBar.Location = new System.Drawing.Point(0, 24);
            this.toolBar.Name = "toolBar";
            this.toolBar.Size = new System.Drawing.Size(716, 25);
            this.toolBar.TabIndex = 2;
            this.toolBar.Text = "Tool Bar";
            // 
            // tbtnNew
            // 
            this.tbtnNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnNew.Image = global::DiskGarden.Properties.Resources.page_white_star;
            this.tbtnNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnNew.Name = "tbtnNew";
            this.tbtnNew.Size = new System.Drawing.Size(23, 22);
            this.tbtnNew.Text = "Nowy";
            this.tbtnNew.Click += new System.EventHandler(this.miNew_Click);
            // 
            // tbtnOpen
            // 
            this.tbtnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnOpen.Image = global::DiskGarden.Properties.Resources.folder_database;
            this.tbtnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnOpen.Name = "tbtnOpen";
            this.tbtnOpen.Size = new System.Drawing.Size(23, 22);
            this.tbtnOpen.Text = "Otwórz";
            this.tbtnOpen.Click += new System.EventHandler(this.miOpen_Click);
            // 
            // tbtnSave
            // 
            this.tbtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnSave.Image = global::DiskGarden.Properties.Resources.disk;
            this.tbtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnSave.Name = "tbtnSave";
            this.tbtnSave.Size = new System.Drawing.Size(23, 22);
            this.tbtnSave.Text = "Zapisz";
            this.tbtnSave.Click += new System.EventHandler(this.miSave_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnAddCategory
            // 
            this.tbtnAddCategory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnAddCategory.Image = global::DiskGarden.Properties.Resources.database_add;
            this.tbtnAddCategory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnAddCategory.Name = "tbtnAddCategory";
            this.tbtnAddCategory.Size = new System.Drawing.Size(23, 22);
            this.tbtnAddCategory.Text = "Dodaj kategorię";
            this.tbtnAddCategory.Click += new System.EventHandler(this.miAddCategory_Click);
            // 
            // tbtnAddDisk
            // 
            this.tbtnAddDisk.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnAddDisk.Image = global::DiskGarden.Properties.Resources.cd_add;
            this.tbtnAddDisk.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnAddDisk.Name = "tbtnAddDisk";
            this.tbtnAddDisk.Size = new System.Drawing.Size(23, 22);
            this.tbtnAddDisk.Text = "Dodaj dysk";
            this.tbtnAddDisk.Click += new System.EventHandler(this.miAddDisk_Click);
            // 
            // tbtnDelete
            // 
            this.tbtnDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnDelete.Image = global::DiskGarden.Properties.Resources.cross;
            this.tbtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnDelete.Name = "tbtnDelete";
            this.tbtnDelete.Size = new System.Drawing.Size(23, 22);
            this.tbtnDelete.Text = "Usuń";
            this.tbtnDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // tbtnProperties
            // 
            this.tbtnProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnProperties.Image = global::DiskGarden.Properties.Resources.script_edit;
            this.tbtnProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnProperties.Name = "tbtnProperties";
            this.tbtnProperties.Size = new System.Drawing.Size(23, 22);
            this.tbtnProperties.Text = "Właściwości";
            this.tbtnProperties.Click += new System.EventHandler(this.miProperties_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tbtnFind
            // 
            this.tbtnFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnFind.Image = global::DiskGarden.Properties.Resources.magnifier;
            this.tbtnFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnFind.Name = "tbtnFind";
            this.tbtnFind.Size = new System.Drawing.Size(23, 22);
            this.tbtnFind.Text = "Szukaj";
            this.tbtnFind.Click += new System.EventHandler(this.miFind_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 49);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listView);
            this.splitContainer1.Size = new System.Drawing.Size(716, 327);
            this.splitContainer1.SplitterDistance = 267;
            this.splitContainer1.TabIndex = 3;
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.AllowDrop = true;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSize,
            this.columnHeaderDate});
            this.listView.ContextMenuStrip = this.menuNode;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.ShowGroups = false;
            this.listView.Size = new System.Drawing.Size(445, 327);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
            this.listView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_AfterLabelEdit);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Nazwa";
            this.columnHeaderName.Width = 200;
            // 
            // columnHeaderSize
            // 
            this.columnHeaderSize.Text = "Rozmiar";
            this.columnHeaderSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderSize.Width = 100;
            // 
            // columnHeaderDate
            // 
            this.columnHeaderDate.Text = "Zmieniono";
            this.columnHeaderDate.Width = 119;
            // 
            // menuNode
            // 
            this.menuNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mi_AddCategory,
            this.mi_AddDisk,
            this.mi_Line1,
            this.mi_Properties,
            this.mi_Delete,
            this.mi_Line2,
            this.mi_Find,
            this.mi_Refresh});
            this.menuNode.Name = "menuNode";
            this.menuNode.Size = new System.Drawing.Size(151, 148);
            this.menuNode.Opening += new System.ComponentModel.CancelEventHandler(this.menuNode_Opening);
            // 
            // mi_AddCategory
            // 
            this.mi_AddCategory.Image = global::DiskGarden.Properties.Resources.database_add;
            this.mi_AddCategory.Name = "mi_AddCategory";
            this.mi_AddCategory.Size = new System.Drawing.Size(150, 22);
            this.mi_AddCategory.Text = "Dodaj kategorię";
            this.mi_AddCategory.Click += new System.EventHandler(this.miAddCategory_Click);
            // 
            // mi_AddDisk
            // 
            this.mi_AddDisk.Image = global::DiskGarden.Properties.Resources.cd_add;
            this.mi_AddDisk.Name = "mi_AddDisk";
            this.mi_AddDisk.Size = new System.Drawing.Size(150, 22);
            this.mi_AddDisk.Text = "Dodaj dysk";
            this.mi_AddDisk.Click += new System.EventHandler(this.miAddDisk_Click);
            // 
            // mi_Line1
            // 
            this.mi_Line1.Name = "mi_Line1";
            this.mi_Line1.Size = new System.Drawing.Size(147, 6);
            // 
            // mi_Properties
            // 
            this.mi_Properties.Image = global::DiskGarden.Properties.Resources.script_edit;
            this.mi_Properties.Name = "mi_Properties";
            this.mi_Properties.Size = new System.Drawing.Size(150, 22);
            this.mi_Properties.Text = "Właściwosci";
            this.mi_Properties.Click += new System.EventHandler(this.miProperties_Click);
            // 
            // mi_Delete
            // 
            this.mi_Delete.Image = global::DiskGarden.Properties.Resources.cross;
            this.mi_Delete.Name = "mi_Delete";
            this.mi_Delete.Size = new System.Drawing.Size(150, 22);
            this.mi_Delete.Text = "Usuń";
            this.mi_Delete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // mi_Line2
            // 
            this.mi_Line2.Name = "mi_Line2";
            this.mi_Line2.Size = new System.Drawing.Size(147, 6);
            // 
            // mi_Find
            // 
            this.mi_Find.Image = global::DiskGarden.Properties.Resources.magnifier;
            this.mi_Find.Name = "mi_Find";
            this.mi_Find.Size = new System.Drawing.Size(150, 22);
            this.mi_Find.Text = "Find";
            this.mi_Find.Click += new System.EventHandler(this.mi_Find_Click);
            // 
            // mi_Refresh
            // 
            this.mi_Refresh.Image = global::DiskGarden.Properties.Resources.arrow_refresh;
            this.mi_Refresh.Name = "mi_Refresh";
            this.mi_Refresh.Size = new System.Drawing.Size(150, 22);
            this.mi_Refresh.Text = "Odswież";
            this.mi_Refresh.Visible = false;
            this.mi_Refresh.Click += new System.EventHandler(this.miRefresh_Click);
            // 
            // openDialog
            // 
            this.openDialog.DefaultExt = "dgc";
            this.openDialog.Filter = "DiskGarden Catalog .DGC|*.dgc|DiskGarden Import/Export Backup XML.GZ|*.xml.gz";
            // 
            // saveDialog
            // 
            this.saveDialog.DefaultExt = "dgc";
            this.saveDialog.SupportMultiDottedExtensions = true;
            this.saveDialog.Filter = "DiskGarden Catalog .DGC|*.dgc|DiskGarden Import/Export Backup XML.GZ|*.xml.gz";
            // 
            // treeView
            // 
            this.treeView.AllowDrop = true;
            this.treeView.BackColor = System.Drawing.SystemColors.Window;
            this.treeView.ConnectedListView = this.listView;
            this.treeView.ContextMenuStrip = this.menuNode;
            this.treeView.DataSource = null;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(267, 327);
            this.treeView.TabIndex = 0;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(716, 398);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuMain;
            this.Name = "FrmMain";
            this.Text = "Persian Disk Catalog";
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.menuNode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// An empty value means no catalog on disk yet; SaveFile then finds no such file and falls
        /// through to Save As.
        /// </summary>
        private string lastOpenedFile = String.Empty;
        /// <summary>
        /// The setter hooks root_NodeAdded to the new tree and binds it to the tree view. Assigning
        /// null throws at the event subscription.
        /// </summary>
        private RootNode root
        {
            get
            {
                return _root;
            }
            set
            {
                _root = value;
                _root.NodeAdded += new NodeEventHandler(root_NodeAdded);
                treeView.DataSource = value;
            }
        }

        Locale locale;
        /// <summary>
        /// Time of the last progress update; root_NodeAdded uses it to throttle updates to the wait
        /// window.
        /// </summary>
        private DateTime lastTimeInfoChanged = DateTime.Now;

        /// <summary>
        /// Chains with a null file name, which the other constructor turns into an empty catalog.
        /// </summary>
        public FrmMain()
            :this(null)
        {
           
        }

        /// <summary>
        /// Returns the node behind the tree's selection when the tree has focus, or behind the
        /// list's focused item when the list has focus. Otherwise it returns null, for example
        /// while a dialog holds the focus.
        /// </summary>
        private Node SelectedNode
        {
            get
            {
                if (treeView.Focused && treeView.SelectedNode != null) return treeView.SelectedNode.Tag as Node;
                else if (listView.Focused && listView.FocusedItem != null) return listView.FocusedItem.Tag as Node;
                else return null;
            }
        }

        public FrmMain(string filename)
        {
            // Controls must exist before Localize writes their texts and before the image lists
            // are attached.
            InitializeComponent();
            Localize();

            treeView.ImageList = Icons.ImgList;
            listView.SmallImageList = Icons.ImgList;

            // A null, empty or missing path starts a fresh, unsaved catalog instead of failing.
            if (!String.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                root = RootNode.LoadFromFile(filename);
                root.UpdateTree(treeView);
                // Remembering the path lets Save write back to the file that was loaded.
                lastOpenedFile = filename;
            }
            else root = new RootNode();
        }

        /// <summary>
        /// Each localized string is copied to every control that offers the same action, so the
        /// menu, toolbar and context menu stay consistent.
        /// </summary>
        private void Localize()
        {
            locale = Locale.GetInstance();

            mi_AddCategory.Text = tbtnAddCategory.Text = miAddCategory.Text = locale.AddCategory;
            mi_Properties.Text = tbtnProperties.Text = miProperties.Text = locale.Properties;
            mi_AddDisk.Text = tbtnAddDisk.Text = miAddDisk.Text = locale.AddDisk;
            mi_Refresh.Text = miRefresh.Text = locale.Refresh;
            mi_Delete.Text = tbtnDelete.Text = miDelete.Text = locale.Delete;
            miEdit.Text = locale.Edit;
            miExit.Text = locale.Exit;
            miFile.Text = locale.File;
            mi_Find.Text = miFind.Text = tbtnFind.Text = locale.Find;
            miNew.Text = tbtnNew.Text = locale.New;
            miOpen.Text = tbtnOpen.Text = locale.Open;
            miSave.Text = tbtnSave.Text = locale.Save;
            miSaveAs.Text = locale.SaveAs;
            miImportXML.Text = locale.ImportXML;
            miExportXML.Text = locale.ExportXML;
            columnHeaderDate.Text = locale.Modified;
            columnHeaderName.Text = locale.Name;
            columnHeaderSize.Text = locale.Size;
        }



        /// <summary>
        /// This runs for every node added, including those added during a disk scan. The wait
        /// window is updated only when it is running and more than 200 ms have passed. With updates
        /// at t=0 and nodes added at 100, 150 and 210 ms, only the node at 210 ms is shown.
        /// </summary>
        private void root_NodeAdded(Node node)
        {
            if (FrmWait.IsStarted() && (DateTime.Now - lastTimeInfoChanged).TotalMilliseconds > 200)
            {
                FrmWait.SetInfo(node.Path);
                lastTimeInfoChanged = DateTime.Now;
            }
        }

        /// <summary>
        /// Clears both views because the new root is empty. lastOpenedFile is left unchanged.
        /// </summary>
        private void NewFile()
        {
            root = new RootNode();
            treeView.Nodes.Clear();
            listView.Items.Clear();
        }

        /// <summary>
        /// The flag picks both the file filter and the loader. The root setter rebinds the tree,
        /// and UpdateTree then rebuilds its nodes.
        /// </summary>
        private void OpenFile(bool importXML)
        {
            if (importXML) openDialog.Filter = xmlBackupFilter;
            else openDialog.Filter = catalogFilter;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                DateTime startTime = DateTime.Now;
                Trace.WriteLine(startTime, "Opening file");

                if (importXML) root = RootNode.LoadFromXml(openDialog.FileName);
                else root = RootNode.LoadFromFile(openDialog.FileName);

                Trace.WriteLine((DateTime.Now - startTime).TotalMilliseconds, "Opening and deserialization time");

                root.UpdateTree(treeView);

                Trace.WriteLine((DateTime.Now - startTime).TotalMilliseconds, "Opening with adding to treeView time");

                // The list still holds items for nodes of the replaced tree.
                listView.Items.Clear();

                // An XML import has no catalog file behind it, so the next Save asks for a new
                // path.
                if (importXML) lastOpenedFile = String.Empty;
                else lastOpenedFile = openDialog.FileName;
            }
        }

        /// <summary>
        /// Writes directly to the remembered file only if it still exists; otherwise it behaves
        /// like Save As.
        /// </summary>
        private void SaveFile()
        {
            if (File.Exists(lastOpenedFile))
            {
                DateTime startTime = DateTime.Now;
                Trace.WriteLine(startTime,"Saving file");
                root.SaveToFile(lastOpenedFile);
                Trace.WriteLine((DateTime.Now - startTime).TotalMilliseconds, "Saving time");
            }
            else
            {
                SaveAsFile(false);
            }
        }

        /// <summary>
        /// An XML export leaves lastOpenedFile unchanged, so a later Save still targets the catalog
        /// file rather than the backup.
        /// </summary>
        private void SaveAsFile(bool exportXML)
        {
            if (exportXML) saveDialog.Filter = xmlBackupFilter;
            else saveDialog.Filter = catalogFilter;
            // A name typed without an extension gets the chosen format's own.
            saveDialog.DefaultExt = exportXML ? "xml.gz" : "pdc";

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                DateTime startTime = DateTime.Now;
                Trace.WriteLine(startTime, "Saving file");

                if (exportXML) root.SaveToXml(saveDialog.FileName);
                else
                {
                    root.SaveToFile(saveDialog.FileName);
                    lastOpenedFile = saveDialog.FileName;
                }
                Trace.WriteLine((DateTime.Now - startTime).TotalMilliseconds, "Saving time");
            }
        }

       
        /// <summary>
        /// Every close path, including miExit through Close, asks for confirmation here; choosing
        /// Cancel keeps the window open.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (MessageBox.Show(locale.DoYouWantExit, locale.ExitQuestion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                e.Cancel = true;
        }

        /// <summary>
        /// The new category goes under the selected node if that node is a category, or at the top
        /// level otherwise.
        /// </summary>
        private void AddCategory()
        {
            using (FrmAddCategory frm = new FrmAddCategory())
            {
                // Read before the dialog, which takes the focus that SelectedNode rests on.
                Node node = SelectedNode;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    Node newNode = null;
                    if (node != null && node.Type == NodeType.Category)
                    {
                        newNode = ((CategoryNode)node).AddCategory(frm.InputText);
                        node.Sort();
                    }
                    else
                    {
                        newNode = root.AddCategory(frm.InputText);
                        root.Sort();                   
                    }

                    // Sorting happens before the lookup so the new node is found in its final
                    // place and scrolled into view.
                    TreeNode tn = treeView.FindTreeNode(newNode);
                    tn.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// A scan can add many nodes, so the wait window is started first for root_NodeAdded to
        /// report progress into.
        /// </summary>
        private void AddDisk()
        {
            using (FrmAddVolume frm = new FrmAddVolume())
            {
                // Read before the dialog, which takes the focus that SelectedNode rests on.
                Node selectedNode = SelectedNode;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    FrmWait.Start(this);

                    // Climbs Parent links from whatever is selected to the nearest category. For a
                    // file, that passes through its directory and disk to the category that holds
                    // them. If no category is found, the volume goes under root.
                    while (selectedNode != null && !(selectedNode is CategoryNode))
                    {
                        selectedNode = selectedNode.Parent;
                    }
                    if (!(selectedNode is CategoryNode)) selectedNode = root;

                    // Holds off tree redrawing while the volume's nodes are added and sorted.
                    treeView.BeginUpdate();
                    ((CategoryNode)selectedNode).AddVolume(frm.Path, frm.VolumeName);
                    ((CategoryNode)selectedNode).Sort();
                    treeView.EndUpdate();
                    FrmWait.Stop();
                }
            }
        }

        /// <summary>
        /// Remembers the name so the parent is re-sorted only if the dialog renamed the node.
        /// Returns true only when the dialog ends with OK.
        /// </summary>
        private bool PropertiesOpen(Node node)
        {
            string name = node.Name;
            using (FrmProperties frm = new FrmProperties(node))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    if (name != node.Name) node.Parent.Sort();
                    return true;
                }
                return false;
            }

        }

        private void PropertiesClick()
        {
            Node node = SelectedNode;
            if (node == null) return;
            // Captured before the dialog takes the focus. Afterwards the list item's text is
            // refreshed from the node, because list items are not rebound automatically.
            bool listFocused = listView.Focused;
            PropertiesOpen(node);
            if (listFocused) listView.FocusedItem.Text = node.Name;
        }

        /// <summary>
        /// Removes the selected node from its parent after the user confirms with OK.
        /// </summary>
        private void DeleteSelected()
        {
            Node node = SelectedNode;
            if (node == null) return;

            if (MessageBox.Show(String.Format(locale.DoYouWantDeleteFile, node.Name), locale.DeleteQuestion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                node.Parent.RemoveChild(node);
            }
        }

        /// <summary>
        /// A null scope searches the whole catalog. A directory result is located in the tree
        /// directly, and any other node through its parent. If neither is found in the tree, the
        /// selection is left unchanged.
        /// </summary>
        private void Find(CategoryNode root)
        {
            if (root == null) root = this.root;
            using (FrmSearch frm = new FrmSearch(root))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    TreeNode tn;
                    if (frm.node is DirectoryNode) tn = treeView.FindTreeNode(frm.node);
                    else tn = treeView.FindTreeNode(frm.node.Parent);
                    
                    if (tn != null)
                    {
                        tn.EnsureVisible();
                        treeView.SelectedNode = tn;
                    }
                }
            }
        }

        /// <summary>
        /// The view that has focus chooses what is refreshed. With the list focused, its contents
        /// are reloaded from the tree's selected node, or cleared if nothing is selected. Otherwise
        /// the whole tree is rebuilt from root.
        /// </summary>
        private void RefreshView()
        {
            if (listView.Focused)
            {
                if (treeView.SelectedNode != null) (treeView.SelectedNode.Tag as Node).UpdateFileList(listView);
                else listView.Items.Clear();
            }
            else
            {
                root.UpdateTree(treeView);
            }
        }

       #region ClickEvents

        private void miAddCategory_Click(object sender, EventArgs e)
        {
            AddCategory();
        }

        private void miAddDisk_Click(object sender, EventArgs e)
        {
            AddDisk();
        }

        private void miProperties_Click(object sender, EventArgs e)
        {
            PropertiesClick();
        }

        private void miDelete_Click(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void miFind_Click(object sender, EventArgs e)
        {
            Find(root);
        }

        private void miRefresh_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void miNew_Click(object sender, EventArgs e)
        {
            NewFile();
        }

        private void miOpen_Click(object sender, EventArgs e)
        {
            OpenFile(false);
        }

        private void miSaveAs_Click(object sender, EventArgs e)
        {
            SaveAsFile(false);
        }

        private void miSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        private void miImportXML_Click(object sender, EventArgs e)
        {
            OpenFile(true);
        }

        private void miExportXML_Click(object sender, EventArgs e)
        {
            SaveAsFile(true);
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opened from the context menu, a search is limited to the selected category; for any
        /// other node it covers the whole catalog.
        /// </summary>
        private void mi_Find_Click(object sender, EventArgs e)
        {
            CategoryNode sNode = (SelectedNode as CategoryNode);
            
            if (sNode != null) 
                Find(sNode);
            else 
                Find(root);
        }
        #endregion

        #region Others
        /// <summary>
        /// Shows the selected item's path. When the selection is cleared, the last path stays
        /// visible.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count > 0)
            {
                statusLabel.Text = (listView.SelectedItems[0].Tag as Node).Path;
            }
        }

        /// <summary>
        /// Activating a container loads its children into the list. The matching child of the
        /// current tree selection is then found and selected, so the tree follows the list.
        /// Activating a file opens its properties and updates the item's text only if the dialog
        /// ended with OK.
        /// </summary>
        private void listView_ItemActivate(object sender, EventArgs e)
        {
            Node node = listView.FocusedItem.Tag as Node;
            if (node.IsContainer())
            {
                node.UpdateFileList(listView);
                foreach (TreeNode tn in treeView.SelectedNode.Nodes)
                {
                    if (tn.Tag == node)
                    {
                        treeView.SelectedNode = tn;
                        tn.Expand();
                        tn.EnsureVisible();
                        break;
                    }
                }
            }
            else if (node is FileNode)
            {
                FileNode fnode = (FileNode)node;
                if (PropertiesOpen(fnode))
                    listView.SelectedItems[0].Text = fnode.Name;
            }
        }

        /// <summary>
        /// Label editing is switched on only for this F2 edit; listView_AfterLabelEdit switches it
        /// off again.
        /// </summary>
        private void listView_KeyUp(object sender, KeyEventArgs e)
        {
            if (listView.SelectedItems.Count > 0 && e.KeyData == Keys.F2)
            {
                listView.LabelEdit = true;
                listView.FocusedItem.BeginEdit();
            }
        }

        /// <summary>
        /// A null label (edit left unchanged) or a blank label cancels the edit. Otherwise the node
        /// takes the label as typed, without trimming.
        /// </summary>
        private void listView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (e.Label != null && e.Label.Trim() != string.Empty)
            {
                ((Node)listView.Items[e.Item].Tag).Name = e.Label;
            }

            else e.CancelEdit = true;
            listView.LabelEdit = false;
        }

        /// <summary>
        /// For the tree, the node under the cursor is selected first, so SelectedNode matches the
        /// clicked node; empty space clears the selection. For the list, the menu is cancelled when
        /// no item is selected.
        /// </summary>
        private void menuNode_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = sender as ContextMenuStrip;
            if (menu != null)
            {
                if (menu.SourceControl == treeView)
                {
                    TreeViewHitTestInfo info = treeView.HitTest(treeView.PointToClient(Cursor.Position));
                    if (treeView.SelectedNode != info.Node) treeView.SelectedNode = info.Node;
                }
                else if (menu.SourceControl == listView)
                {
                    if (listView.SelectedItems.Count == 0)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // The add and find entries appear only for a category opened from the tree. Delete
                // and Properties appear for any node. With no node, only the add and find entries
                // remain, with their separator. mi_Refresh is never made visible here.
                if (SelectedNode != null)
                {
                    mi_AddCategory.Visible = mi_AddDisk.Visible = mi_Line1.Visible = mi_Line2.Visible =
                        mi_Find.Visible = SelectedNode.Type == NodeType.Category && menu.SourceControl != listView;
                    mi_Delete.Visible = mi_Properties.Visible = true;
                }
                else
                {
                    mi_AddCategory.Visible = mi_AddDisk.Visible = mi_Line2.Visible = mi_Find.Visible = true;
                    mi_Delete.Visible = mi_Properties.Visible = mi_Line1.Visible = mi_Refresh.Visible = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens a new, non-modal About window on each click.
        /// </summary>
        private void abourToolStripMenuItem_Click(object sender, EventArgs e)
        {
            global::DiskGarden.GUI.About about = new DiskGarden.GUI.About();
            about.Show();
        }   

    }
}
