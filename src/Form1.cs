/*
 * Loads a BMP or JPEG and lets the user mark a rectangular crop on a preview, by dragging with the
 * left mouse button and with two size spinners. It converts the cropped pixels into packed display
 * formats: 8-bit 3-3-2, two 1-bit column-packed layouts, 12-bit two-pixels-in-three-bytes and
 * 16-bit 5-6-5. The crop lives in the shared fields offsetx/offsety and target_sizex/target_sizey;
 * the mouse and spinner handlers change them and call refresh_box to redraw an inverted outline.
 * The Generate menu sends control to one of four writers, chosen by the method radio, which write
 * a C array text file or raw binary, optionally split into numbered chunks or copied to a drive
 * letter. A picture must be loaded first, because Generate and the spinners stay disabled until
 * load_menu_Click sets source_bmp.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;

namespace bmp2h_conv
{
	/// <summary>
	/// Single window that owns the source image, the crop state, every conversion routine and the
	/// controls that pick display, format and output method.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		#region variable
		/// <summary>
		/// Path chosen in the last .bin save; send_menu_Click derives the folder and file-name
		/// prefix of the chunk files from it.
		/// </summary>
		private String generate_path = null;
		/// <summary>
		/// Set only after a successful load; MouseMove ignores drags until then.
		/// </summary>
		private bool source_loaded = false;
		/// <summary>
		/// Decoded source picture; every generator reads pixels from it and refresh_box copies it
		/// to draw the outline.
		/// </summary>
		private Bitmap source_bmp;
		/// <summary>
		/// Ascending upper bounds used by quantize_color; the index of the first entry not below a
		/// channel value becomes its level, and each table ends at 0xff so every byte value finds a
		/// level.
		/// </summary>
		private int[] color4_table = new int[] {0x40,0x80,0xc0,0xff};
		private int[] color8_table = new int[] {0x20,0x40,0x60,0x80,0xa0,0xc0,0xe0,0xff};
		private int[] color16_table = new int[] {0x10,0x20,0x30,0x40,0x50,0x60,0x70,0x80,0x90,0xa0,0xb0,0xc0,0xd0,0xe0,0xf0,0xff};
		/// <summary>
		/// Digits indexed by a 0..15 nibble in byte2hex and short2hex.
		/// </summary>
		private char[] hex_table = new char[] {'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
		
		private String source_name;
		/// <summary>
		/// Bits per pixel and size of the loaded image, taken at load and printed in the .h header.
		/// </summary>
		private int source_dept,source_sizex,source_sizey;

		private String target_name;
		/// <summary>
		/// target_dept is set by each .h branch before write_file_header runs; the sizes are the
		/// crop width and height, reread from the spinners when a generator starts.
		/// </summary>
		private int target_dept,target_sizex,target_sizey;
		#endregion
		#region Windows Controller
		private System.Windows.Forms.PictureBox source_picbox;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem load_menu;
		private System.Windows.Forms.MenuItem gen_menu;
		private System.Windows.Forms.Label from_label;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton bit8_radio;
		private System.Windows.Forms.RadioButton bit12_radio;
		private System.Windows.Forms.TextBox bmpinfo_textbox;
		private System.Windows.Forms.TextBox nbyte_textbox;
		private System.Windows.Forms.Label byte_line_label;
		private System.Windows.Forms.TextBox type_textbox;
		private System.Windows.Forms.Label to_label;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox rev_checkbox;
		/// <summary>
		/// Top-left corner of the crop in source pixels; reset to 0,0 on load and moved by
		/// dragging.
		/// </summary>
		private int offsetx,offsety;
		/// <summary>
		/// mouse_overx/mouse_overy hold the cursor position after clamping, which becomes the new
		/// crop corner.
		/// </summary>
		private int mouse_downx,mouse_downy,mouse_overx,mouse_overy;
		/// <summary>
		/// True from a left-button press until any button is released; MouseMove moves the crop
		/// only while it is set.
		/// </summary>
		private bool wait_mouse_over = false;
		private System.Windows.Forms.NumericUpDown sizex_num;
		private System.Windows.Forms.NumericUpDown sizey_num;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton bit1_radio;
		private System.Windows.Forms.RadioButton bit16_radio;
		private System.Windows.Forms.RadioButton lcd1_radio;
		private System.Windows.Forms.RadioButton lcd2_radio;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lcd2contLabel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox type2_textbox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton method1_radio;
		private System.Windows.Forms.RadioButton method2_radio;
		private System.Windows.Forms.RadioButton method3_radio;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox fsize_textbox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox driveTextbox;
		private System.Windows.Forms.RadioButton method4_radio;
		private System.Windows.Forms.MenuItem send_menu;
		private System.Windows.Forms.RadioButton bit1d_radio;
		#endregion
		
		#region Constructor and Destructor
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The designer code wires no mouse events for the preview, so the drag handlers are
			// attached here.
			source_picbox.MouseDown += new MouseEventHandler(this.source_picbox_MouseDown);
			source_picbox.MouseMove += new MouseEventHandler(this.source_picbox_MouseMove);
			source_picbox.MouseUp += new MouseEventHandler(this.source_picbox_MouseUp);	
			// Checking this radio raises lcd2_radio_CheckedChanged, which disables the 1-, 8- and
			// 12-bit formats and checks 16-bit.
			lcd2_radio.Checked = true;	
			
			// Sets the same format state directly, so 16-bit is the only enabled and checked
			// colour format at start, overriding the designer's default of 8-bit checked.
			bit1_radio.Enabled = false;
				bit8_radio.Enabled = false;
				bit16_radio.Enabled = true;
				bit16_radio.Checked = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Required method for Designer support 
		/// - do not modify
		/// - contents of this method with the code editor.
		/// </summary>
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.source_picbox = new System.Windows.Forms.PictureBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.load_menu = new System.Windows.Forms.MenuItem();
			this.gen_menu = new System.Windows.Forms.MenuItem();
			this.send_menu = new System.Windows.Forms.MenuItem();
			this.from_label = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.bit8_radio = new System.Windows.Forms.RadioButton();
			this.bit12_radio = new System.Windows.Forms.RadioButton();
			this.bmpinfo_textbox = new System.Windows.Forms.TextBox();
			this.nbyte_textbox = new System.Windows.Forms.TextBox();
			this.byte_line_label = new System.Windows.Forms.Label();
			this.type_textbox = new System.Windows.Forms.TextBox();
			this.to_label = new System.Windows.Forms.Label();
			this.rev_checkbox = new System.Windows.Forms.CheckBox();
			this.sizex_num = new System.Windows.Forms.NumericUpDown();
			this.sizey_num = new System.Windows.Forms.NumericUpDown();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.bit1_radio = new System.Windows.Forms.RadioButton();
			this.bit16_radio = new System.Windows.Forms.RadioButton();
			this.lcd1_radio = new System.Windows.Forms.RadioButton();
			this.lcd2_radio = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.bit1d_radio = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lcd2contLabel = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.type2_textbox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.method4_radio = new System.Windows.Forms.RadioButton();
			this.method1_radio = new System.Windows.Forms.RadioButton();
			this.method2_radio = new System.Windows.Forms.RadioButton();
			this.method3_radio = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.fsize_textbox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.driveTextbox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.source_picbox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sizex_num)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sizey_num)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// source_picbox
			// 
			this.source_picbox.BackColor = System.Drawing.Color.WhiteSmoke;
			this.source_picbox.Location = new System.Drawing.Point(16, 16);
			this.source_picbox.Name = "source_picbox";
			this.source_picbox.Size = new System.Drawing.Size(640, 480);
			this.source_picbox.TabIndex = 0;
			this.source_picbox.TabStop = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.load_menu,
																					  this.gen_menu,
																					  this.send_menu});
			// 
			// load_menu
			// 
			this.load_menu.Index = 0;
			this.load_menu.Text = "Load";
			this.load_menu.Click += new System.EventHandler(this.load_menu_Click);
			// 
			// gen_menu
			// 
			this.gen_menu.Enabled = false;
			this.gen_menu.Index = 1;
			this.gen_menu.Text = "Generate";
			this.gen_menu.Click += new System.EventHandler(this.gen_menu_Click);
			// 
			// send_menu
			// 
			this.send_menu.Enabled = false;
			this.send_menu.Index = 2;
			this.send_menu.Text = "Send";
			this.send_menu.Visible = false;
			this.send_menu.Click += new System.EventHandler(this.send_menu_Click);
			// 
			// from_label
			// 
			this.from_label.Location = new System.Drawing.Point(13, 510);
			this.from_label.Name = "from_label";
			this.from_label.Size = new System.Drawing.Size(40, 16);
			this.from_label.TabIndex = 1;
			this.from_label.Text = "From:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(13, 620);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "width :";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(133, 620);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 5;
			this.label2.Text = "heigth :";
			// 
			// bit8_radio
			// 
			this.bit8_radio.Checked = true;
			this.bit8_radio.Location = new System.Drawing.Point(6, 79);
			this.bit8_radio.Name = "bit8_radio";
			this.bit8_radio.Size = new System.Drawing.Size(120, 24);
			this.bit8_radio.TabIndex = 7;
			this.bit8_radio.TabStop = true;
			this.bit8_radio.Text = "256 colors (8-bit)";
			this.bit8_radio.CheckedChanged += new System.EventHandler(this.bit8_radio_CheckedChanged);
			// 
			// bit12_radio
			// 
			this.bit12_radio.Location = new System.Drawing.Point(6, 109);
			this.bit12_radio.Name = "bit12_radio";
			this.bit12_radio.Size = new System.Drawing.Size(128, 24);
			this.bit12_radio.TabIndex = 8;
			this.bit12_radio.Text = "4k colors (12-bit)";
			this.bit12_radio.CheckedChanged += new System.EventHandler(this.bit12_radio_CheckedChanged);
			// 
			// bmpinfo_textbox
			// 
			this.bmpinfo_textbox.Location = new System.Drawing.Point(53, 510);
			this.bmpinfo_textbox.Multiline = true;
			this.bmpinfo_textbox.Name = "bmpinfo_textbox";
			this.bmpinfo_textbox.ReadOnly = true;
			this.bmpinfo_textbox.Size = new System.Drawing.Size(192, 96);
			this.bmpinfo_textbox.TabIndex = 11;
			// 
			// nbyte_textbox
			// 
			this.nbyte_textbox.Location = new System.Drawing.Point(360, 611);
			this.nbyte_textbox.Name = "nbyte_textbox";
			this.nbyte_textbox.Size = new System.Drawing.Size(32, 20);
			this.nbyte_textbox.TabIndex = 12;
			this.nbyte_textbox.Text = "8";
			// 
			// byte_line_label
			// 
			this.byte_line_label.Location = new System.Drawing.Point(298, 614);
			this.byte_line_label.Name = "byte_line_label";
			this.byte_line_label.Size = new System.Drawing.Size(56, 23);
			this.byte_line_label.TabIndex = 13;
			this.byte_line_label.Text = "Bytes/line";
			// 
			// type_textbox
			// 
			this.type_textbox.Location = new System.Drawing.Point(301, 513);
			this.type_textbox.Name = "type_textbox";
			this.type_textbox.Size = new System.Drawing.Size(192, 20);
			this.type_textbox.TabIndex = 14;
			this.type_textbox.Text = "const unsigned short name[] = ";
			// 
			// to_label
			// 
			this.to_label.BackColor = System.Drawing.Color.White;
			this.to_label.Location = new System.Drawing.Point(261, 516);
			this.to_label.Name = "to_label";
			this.to_label.Size = new System.Drawing.Size(24, 23);
			this.to_label.TabIndex = 3;
			this.to_label.Text = "To : ";
			// 
			// rev_checkbox
			// 
			this.rev_checkbox.Location = new System.Drawing.Point(301, 578);
			this.rev_checkbox.Name = "rev_checkbox";
			this.rev_checkbox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.rev_checkbox.Size = new System.Drawing.Size(104, 24);
			this.rev_checkbox.TabIndex = 15;
			this.rev_checkbox.Text = "Reverse R<->B";
			// 
			// sizex_num
			// 
			this.sizex_num.Enabled = false;
			this.sizex_num.Location = new System.Drawing.Point(53, 617);
			this.sizex_num.Maximum = new System.Decimal(new int[] {
																	  2048,
																	  0,
																	  0,
																	  0});
			this.sizex_num.Minimum = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			this.sizex_num.Name = "sizex_num";
			this.sizex_num.Size = new System.Drawing.Size(64, 20);
			this.sizex_num.TabIndex = 16;
			this.sizex_num.Value = new System.Decimal(new int[] {
																	128,
																	0,
																	0,
																	0});
			this.sizex_num.ValueChanged += new System.EventHandler(this.sizex_num_ValueChanged);
			// 
			// sizey_num
			// 
			this.sizey_num.Enabled = false;
			this.sizey_num.Location = new System.Drawing.Point(181, 617);
			this.sizey_num.Maximum = new System.Decimal(new int[] {
																	  2048,
																	  0,
																	  0,
																	  0});
			this.sizey_num.Minimum = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			this.sizey_num.Name = "sizey_num";
			this.sizey_num.Size = new System.Drawing.Size(64, 20);
			this.sizey_num.TabIndex = 17;
			this.sizey_num.Value = new System.Decimal(new int[] {
																	128,
																	0,
																	0,
																	0});
			this.sizey_num.ValueChanged += new System.EventHandler(this.sizey_num_ValueChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(796, 614);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(107, 20);
			this.pictureBox1.TabIndex = 18;
			this.pictureBox1.TabStop = false;
			// 
			// bit1_radio
			// 
			this.bit1_radio.Location = new System.Drawing.Point(6, 19);
			this.bit1_radio.Name = "bit1_radio";
			this.bit1_radio.Size = new System.Drawing.Size(204, 24);
			this.bit1_radio.TabIndex = 19;
			this.bit1_radio.Text = "2 colors (1-bit) for font making";
			this.bit1_radio.CheckedChanged += new System.EventHandler(this.bit1_radio_CheckedChanged);
			// 
			// bit16_radio
			// 
			this.bit16_radio.Location = new System.Drawing.Point(6, 139);
			this.bit16_radio.Name = "bit16_radio";
			this.bit16_radio.Size = new System.Drawing.Size(120, 24);
			this.bit16_radio.TabIndex = 20;
			this.bit16_radio.Text = "64k colors (16-bit)";
			this.bit16_radio.CheckedChanged += new System.EventHandler(this.bit16_radio_CheckedChanged);
			// 
			// lcd1_radio
			// 
			this.lcd1_radio.Location = new System.Drawing.Point(6, 19);
			this.lcd1_radio.Name = "lcd1_radio";
			this.lcd1_radio.Size = new System.Drawing.Size(171, 24);
			this.lcd1_radio.TabIndex = 21;
			this.lcd1_radio.Text = "NOKIA 6100 132x132";
			this.lcd1_radio.CheckedChanged += new System.EventHandler(this.lcd1_radio_CheckedChanged);
			// 
			// lcd2_radio
			// 
			this.lcd2_radio.Location = new System.Drawing.Point(6, 49);
			this.lcd2_radio.Name = "lcd2_radio";
			this.lcd2_radio.Size = new System.Drawing.Size(194, 24);
			this.lcd2_radio.TabIndex = 22;
			this.lcd2_radio.Text = "DM176220TT5605 176x220";
			this.lcd2_radio.CheckedChanged += new System.EventHandler(this.lcd2_radio_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.bit1d_radio);
			this.groupBox1.Controls.Add(this.bit16_radio);
			this.groupBox1.Controls.Add(this.bit1_radio);
			this.groupBox1.Controls.Add(this.bit8_radio);
			this.groupBox1.Controls.Add(this.bit12_radio);
			this.groupBox1.Location = new System.Drawing.Point(673, 181);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(225, 201);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Select Format";
			// 
			// bit1d_radio
			// 
			this.bit1d_radio.Location = new System.Drawing.Point(6, 49);
			this.bit1d_radio.Name = "bit1d_radio";
			this.bit1d_radio.Size = new System.Drawing.Size(204, 24);
			this.bit1d_radio.TabIndex = 21;
			this.bit1d_radio.Text = "2 colors (1-bit) for display";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.lcd2contLabel);
			this.groupBox2.Controls.Add(this.lcd2_radio);
			this.groupBox2.Controls.Add(this.lcd1_radio);
			this.groupBox2.Location = new System.Drawing.Point(673, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(225, 159);
			this.groupBox2.TabIndex = 24;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Select LCD";
			// 
			// lcd2contLabel
			// 
			this.lcd2contLabel.AutoSize = true;
			this.lcd2contLabel.Location = new System.Drawing.Point(26, 76);
			this.lcd2contLabel.Name = "lcd2contLabel";
			this.lcd2contLabel.Size = new System.Drawing.Size(126, 13);
			this.lcd2contLabel.TabIndex = 23;
			this.lcd2contLabel.Text = "/ELT240320TP 240x320";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(499, 516);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(62, 13);
			this.label3.TabIndex = 25;
			this.label3.Text = "(.h variable)";
			// 
			// type2_textbox
			// 
			this.type2_textbox.Enabled = false;
			this.type2_textbox.Location = new System.Drawing.Point(301, 542);
			this.type2_textbox.Name = "type2_textbox";
			this.type2_textbox.Size = new System.Drawing.Size(192, 20);
			this.type2_textbox.TabIndex = 26;
			this.type2_textbox.Text = "image1";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(499, 545);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(57, 13);
			this.label4.TabIndex = 27;
			this.label4.Text = "(.bin code)";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.method4_radio);
			this.groupBox3.Controls.Add(this.method1_radio);
			this.groupBox3.Controls.Add(this.method2_radio);
			this.groupBox3.Controls.Add(this.method3_radio);
			this.groupBox3.Location = new System.Drawing.Point(673, 388);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(225, 218);
			this.groupBox3.TabIndex = 28;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Select Method";
			// 
			// method4_radio
			// 
			this.method4_radio.Location = new System.Drawing.Point(6, 108);
			this.method4_radio.Name = "method4_radio";
			this.method4_radio.Size = new System.Drawing.Size(193, 24);
			this.method4_radio.TabIndex = 20;
			this.method4_radio.Text = "Generate and send .bin files";
			this.method4_radio.CheckedChanged += new System.EventHandler(this.method4_radio_CheckedChanged);
			// 
			// method1_radio
			// 
			this.method1_radio.Checked = true;
			this.method1_radio.Location = new System.Drawing.Point(6, 18);
			this.method1_radio.Name = "method1_radio";
			this.method1_radio.Size = new System.Drawing.Size(202, 24);
			this.method1_radio.TabIndex = 19;
			this.method1_radio.TabStop = true;
			this.method1_radio.Text = "Generate .h file";
			this.method1_radio.CheckedChanged += new System.EventHandler(this.method1_radio_CheckedChanged);
			// 
			// method2_radio
			// 
			this.method2_radio.Location = new System.Drawing.Point(6, 48);
			this.method2_radio.Name = "method2_radio";
			this.method2_radio.Size = new System.Drawing.Size(120, 24);
			this.method2_radio.TabIndex = 7;
			this.method2_radio.Text = "Generate .bin file";
			this.method2_radio.CheckedChanged += new System.EventHandler(this.method2_radio_CheckedChanged);
			// 
			// method3_radio
			// 
			this.method3_radio.Location = new System.Drawing.Point(6, 78);
			this.method3_radio.Name = "method3_radio";
			this.method3_radio.Size = new System.Drawing.Size(193, 24);
			this.method3_radio.TabIndex = 8;
			this.method3_radio.Text = "Generate multiple .bin files";
			this.method3_radio.CheckedChanged += new System.EventHandler(this.method3_radio_CheckedChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(429, 614);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(67, 13);
			this.label5.TabIndex = 29;
			this.label5.Text = "File size (KB)";
			// 
			// fsize_textbox
			// 
			this.fsize_textbox.Enabled = false;
			this.fsize_textbox.Location = new System.Drawing.Point(502, 611);
			this.fsize_textbox.Name = "fsize_textbox";
			this.fsize_textbox.Size = new System.Drawing.Size(32, 20);
			this.fsize_textbox.TabIndex = 30;
			this.fsize_textbox.Text = "8";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(429, 583);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(32, 13);
			this.label6.TabIndex = 31;
			this.label6.Text = "Drive";
			// 
			// driveTextbox
			// 
			this.driveTextbox.Enabled = false;
			this.driveTextbox.Location = new System.Drawing.Point(502, 580);
			this.driveTextbox.Name = "driveTextbox";
			this.driveTextbox.Size = new System.Drawing.Size(32, 20);
			this.driveTextbox.TabIndex = 32;
			this.driveTextbox.Text = "G";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(915, 646);
			this.Controls.Add(this.driveTextbox);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.fsize_textbox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.type2_textbox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.sizey_num);
			this.Controls.Add(this.sizex_num);
			this.Controls.Add(this.rev_checkbox);
			this.Controls.Add(this.type_textbox);
			this.Controls.Add(this.byte_line_label);
			this.Controls.Add(this.nbyte_textbox);
			this.Controls.Add(this.bmpinfo_textbox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.to_label);
			this.Controls.Add(this.from_label);
			this.Controls.Add(this.source_picbox);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "bmp2h_conv v5.1";
			((System.ComponentModel.ISupportInitialize)(this.source_picbox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sizex_num)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sizey_num)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region main
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}
		#endregion

		#region Method
		/// <summary>
		/// quantizze r,g,b color
		/// </summary>
		private byte quantize_color(byte gray_scale_val,int nlevel)
		{
			
			// Scans the threshold table for nlevel and returns the index of the first entry that
			// is not less than the value. For example, with 8 levels and 0x50, the entries 0x20
			// and 0x40 are smaller and 0x60 is not, so the result is 2. The results run 0..3 for 4
			// levels, 0..7 for 8 and 0..15 for 16.
			byte ret=0;
			byte val;
			switch(nlevel)
			{
				case 4:
					for(val=0;val<4;val++)
					if(gray_scale_val<=color4_table[val])
					{
						ret = val;
						break;
					}
					break;
				case 8:
					for(val=0;val<8;val++)
						if(gray_scale_val<=color8_table[val])
					{
						ret = val;
						break;
					}
					break;
				case 16:
					for(val=0;val<16;val++)
						if(gray_scale_val<=color16_table[val])
					{
						ret = val;
						break;
					}
					break;
				// Any other level count shows a message box and returns level 0.
				default:
					MessageBox.Show("Pixel Dept not supported");
					break;
			}
			return ret;
		}
		/// <summary>
		/// Always produces "0x" and two digits, for example 200 gives 200/16 = 12 ('C') and 200%16
		/// = 8, so "0xC8".
		/// </summary>
		private String byte2hex(byte val)
		{
			String ret_str = "0x";
			ret_str += hex_table[val/16];
			ret_str += hex_table[val%16];
			return ret_str;
		}
		/// <summary>
		/// Splits the value into a high and a low byte and prints four hex digits, for example 4660
		/// gives 4660/256 = 18 ("12") and 4660%256 = 52 ("34"), so "0x1234". The table lookups need
		/// the input to lie in 0..0xFFFF.
		/// </summary>
		private String short2hex(int val_short)
		{
			String ret_str = "0x";
			int val = val_short/256;
			ret_str += hex_table[val/16];
			ret_str += hex_table[val%16];
			val = val_short%256;
		
			ret_str += hex_table[val/16];
			ret_str += hex_table[val%16];
			return ret_str;
		}

		private void load_menu_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = "Bmp files (*.bmp)|*.bmp|JPEG files (*.jpg,*.jpeg)|*.jpg";
			
			if(fd.ShowDialog()==DialogResult.OK)
			{
				source_name = fd.FileName;
				// source_bmp keeps the decoded file, while a separate copy goes to the preview,
				// because refresh_box disposes whatever image the preview held before.
				source_bmp = new Bitmap(source_name);
				Image img = new Bitmap(source_bmp);
				source_picbox.Image = img;
				bmpinfo_textbox.Text= source_name + "\r\n";					
				// Bits per pixel come from the pixel format of the copy, for example 24 for a
				// typical BMP.
				source_dept = System.Drawing.Image.GetPixelFormatSize(img.PixelFormat);
				bmpinfo_textbox.Text += "Pixel Dept : " + source_dept.ToString() + "\r\n";
				source_sizex = img.Width;
				source_sizey = img.Height;
				// The crop starts again at the top-left corner, so the full size fits the new picture.
				this.offsetx = this.offsety = 0;
				// The target size is set before the spinners, so when the spinner handlers run
				// they already see the new image and a zero offset, and the width check passes.
				// NumericUpDown rejects values outside its 1..2048 range with an exception.
				this.target_sizex = this.source_sizex;
				this.target_sizey = this.source_sizey;
				this.sizex_num.Value = this.source_sizex;
				this.sizey_num.Value = this.source_sizey;
				bmpinfo_textbox.Text += "width : " + source_sizex.ToString() + "\r\n";
				bmpinfo_textbox.Text += "heigth : " + source_sizey.ToString() + "\r\n";
				gen_menu.Enabled = true;
				this.sizex_num.Enabled = true;
				this.sizey_num.Enabled = true;
				// A spinner raises ValueChanged only when its value actually changes, so this call
				// draws the outline even when the new size equals the old one.
				refresh_box();
				// Drags are honoured only from here on, once the crop and the preview are
				// consistent.
				source_loaded = true;
			}
		}
		/// <summary>
		/// Writes a comment block describing the source and the target, then the declaration text
		/// from type_textbox, an opening brace and a tab. The caller must first set target_name,
		/// target_dept and the sizes, and must close the array with "};" itself.
		/// </summary>
		private void write_file_header(StreamWriter target)
		{
			target.WriteLine("//############################################");
			target.WriteLine("// bmp to header file convertor version 3.0");
			target.WriteLine("// Author : www.JalnoNia.example");
			target.WriteLine("//############################################");
			target.WriteLine("// source bmp file : " + source_name);
			target.WriteLine("// source pixel dept : " + source_dept.ToString());
			target.WriteLine("// target name : " + target_name);
			target.WriteLine("// target pixel dept : " + target_dept.ToString());
			target.WriteLine("// target width : " + target_sizex);
			target.WriteLine("// target height : " + target_sizey);
			target.WriteLine("// ############################################");
			target.WriteLine(this.type_textbox.Text);
			target.WriteLine("{");
			target.Write("\t");
		}
		/// <summary>
		/// Treats a pixel as black when the length of its RGB vector is below 128. For example
		/// (70,70,70) gives about 121.2 and counts as black, while (80,80,80) gives about 138.6 and
		/// does not.
		/// </summary>
		private bool check_black_pixel(Color c)
		{
			int r = c.R;
			int g = c.G;
			int b = c.B;
			if(Math.Sqrt(r*r + g*g + b*b) < 128) 
				return true;
			else
				return false;
		}		

		private void gen_menu_Click(object sender, System.EventArgs e)
		{
			// The method radios form one group, so at most one of these branches runs.
			if(method1_radio.Checked)
				this.gen_h_file();
			else if(method2_radio.Checked)
				this.gen_bin_file();
			else if(method3_radio.Checked)
				this.gen_bin_files();
			else if(method4_radio.Checked)
				this.gen_and_send_bin_files();
		
		}
		/// <summary>
		/// Draws the crop outline on a fresh copy of the source by inverting each pixel on the top,
		/// bottom, left and right edges. The four corner pixels lie on two edges, so they are
		/// inverted twice and keep their colour, and a crop one pixel high or wide inverts its
		/// single row or column twice. The crop must lie inside the bitmap, or GetPixel throws.
		/// </summary>
		private void refresh_box()
		{
			Bitmap show_bmp = new Bitmap(source_bmp);
			for(int i=offsetx;i<offsetx+target_sizex;i++)
			{
				Color c =  show_bmp.GetPixel(i,offsety);
				Color change_color = Color.FromArgb(255-c.R,255-c.G,255-c.B);
				show_bmp.SetPixel(i,offsety,change_color);
				c =  show_bmp.GetPixel(i,offsety+target_sizey-1);
				change_color = Color.FromArgb(255-c.R,255-c.G,255-c.B);
				show_bmp.SetPixel(i,offsety+target_sizey-1,change_color);
			}
			for(int i=offsety;i<offsety+target_sizey;i++)
			{
				Color c =  show_bmp.GetPixel(offsetx,i);
				Color change_color = Color.FromArgb(255-c.R,255-c.G,255-c.B);
				show_bmp.SetPixel(offsetx,i,change_color);
				c =  show_bmp.GetPixel(offsetx+target_sizex-1,i);
				change_color = Color.FromArgb(255-c.R,255-c.G,255-c.B);
				show_bmp.SetPixel(offsetx+target_sizex-1,i,change_color);
			}
			// The old image is disposed only after the preview holds the new one, so the control
			// never paints a disposed image.
			Image old_img = source_picbox.Image;
			source_picbox.Image = show_bmp;
			old_img.Dispose();
			source_picbox.Update();

		}
		#endregion

		#region Mouse Control
		private void source_picbox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button starts a drag; its press position is stored, and later moves
			// place the crop at the cursor.
			if (e.Button == MouseButtons.Left) 
			{
				mouse_downx = e.X;
				mouse_downy = e.Y;
				wait_mouse_over = true;
			}
		}

		private void source_picbox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any button release ends the drag.
			wait_mouse_over = false;
		}
		/// <summary>
		/// If the requested width would run past the right edge, the spinner is set to the widest
		/// width that fits. That assignment raises this handler again, which then stores the width.
		/// For example, with an image 200 wide, offset 50 and an entry of 180, 230 &gt; 200, so the
		/// value becomes 150 and the second pass stores 150; refresh_box then runs twice.
		/// </summary>
		private void sizex_num_ValueChanged(object sender, System.EventArgs e)
		{
			int testx = (int)this.sizex_num.Value;
			if((this.offsetx+testx)>this.source_bmp.Width)
				this.sizex_num.Value = this.source_bmp.Width - this.offsetx;
			
			else
				this.target_sizex = testx;
			
			this.refresh_box();
		}

		/// <summary>
		/// Vertical version of the width rule, clamped against the image height.
		/// </summary>
		private void sizey_num_ValueChanged(object sender, System.EventArgs e)
		{
			int testy = (int)this.sizey_num.Value;
			if((this.offsety+testy)>this.source_bmp.Height)
				this.sizey_num.Value = this.source_bmp.Height - this.offsety;
			else
				this.target_sizey = testy;
			this.refresh_box();
		}

		/// <summary>
		/// The crop's top-left corner follows the cursor and is clamped so the whole crop stays
		/// inside the image. For example, with an image 200 wide, a crop 64 wide and a cursor x of
		/// 170, 170 + 64 &gt; 200, so offsetx becomes 136. Preview coordinates match bitmap pixels
		/// because the picture box draws the image unscaled from its top-left corner.
		/// </summary>
		private void source_picbox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(this.wait_mouse_over&&this.source_loaded)
			{	
				this.mouse_overx = e.X;
				if(this.mouse_overx < 0)
					this.mouse_overx = 0;
				else if(this.mouse_overx + this.target_sizex>this.source_bmp.Width)
					this.mouse_overx = this.source_bmp.Width - this.target_sizex;
				
				this.offsetx = this.mouse_overx;
				
				this.mouse_overy= e.Y;
				if(this.mouse_overy < 0)
					this.mouse_overy = 0;
				else if(this.mouse_overy + this.target_sizey>this.source_bmp.Height)
					this.mouse_overy= this.source_bmp.Height - this.target_sizey;
				
				this.offsety= this.mouse_overy;
								
				refresh_box();
			}	
		}
		#endregion

		/// <summary>
		/// Runs when this radio becomes checked or unchecked; it enables the 1-, 8- and 12-bit
		/// formats, disables 16-bit and selects 8-bit as the default. The 1-bit display format is
		/// left as it is.
		/// </summary>
		private void lcd1_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.bit1_radio.Enabled = true;
			this.bit8_radio.Enabled = true;
			this.bit12_radio.Enabled = true;
			this.bit16_radio.Enabled = false;
			this.bit8_radio.Checked = true;
		}

		/// <summary>
		/// Allows only the 16-bit format and selects it.
		/// </summary>
		private void lcd2_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.bit1_radio.Enabled = false;
			this.bit8_radio.Enabled = false;
			this.bit12_radio.Enabled = false;
			this.bit16_radio.Enabled = true;
			this.bit16_radio.Checked = true;
		}

		/// <summary>
		/// Each format radio resets the values-per-line count and the declaration text to suit its
		/// element type.
		/// </summary>
		private void bit1_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.nbyte_textbox.Text = "8";
			this.type_textbox.Text = "const unsigned char font[] = ";
		}

		private void bit8_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.nbyte_textbox.Text = "8";
			this.type_textbox.Text = "const unsigned char name[] = ";
		}

		private void bit12_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			// Twelve values per line is a multiple of three, so each 12-bit line holds whole pixel
			// pairs.
			this.nbyte_textbox.Text = "12";
			this.type_textbox.Text = "const unsigned char name[] = ";
		}

		private void bit16_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			// One unsigned short holds each 16-bit pixel, so eight values per line means eight
			// pixels.
			this.nbyte_textbox.Text = "8";
			this.type_textbox.Text = "const unsigned short name[] = ";
		}

		
		#region Generate Method
		/// <summary>
		/// Writes the crop as a C array to a chosen .h file, with the branch picked by the display
		/// radio and the format radio.
		/// </summary>
		private void gen_h_file()//for method 1
		{
			SaveFileDialog fd = new SaveFileDialog();
			fd.Filter = "Header files (*.h)|*.h";
			if(fd.ShowDialog()==DialogResult.OK)
			{
				target_name = fd.FileName;
				// The sizes are reread from the spinners so the output matches the displayed
				// values.
				this.target_sizex = (int)this.sizex_num.Value;
				this.target_sizey= (int)this.sizey_num.Value;
				// The file is created as soon as a name is chosen, before any format branch runs.
				StreamWriter sw = new StreamWriter(target_name);
				
				if(this.lcd1_radio.Checked)
				//============== Nokia LCD 6100 =====================
				{
					// One byte per pixel, laid out as 3 bits of red, then 3 of green, then 2 of
					// blue; the reverse box swaps the red and blue sources.
					if(bit8_radio.Checked)
					{
						target_dept = 8;
						write_file_header(sw);
						int line_count;
						// Values per line come from the text box; text that is not a number throws
						// here, and 0 or a negative count never matches, so every value stays on
						// one line.
						int nByte = Int16.Parse(this.nbyte_textbox.Text);
						byte val_byte;				
						line_count = 0;
						for(int j=this.offsety;j<this.offsety+this.target_sizey;j++)
						{
							for(int k = this.offsetx;k<this.offsetx+this.target_sizex;k++)
							{
								Color c = source_bmp.GetPixel(k,j);
								val_byte = 0;
								if(rev_checkbox.Checked)
									val_byte |= quantize_color(c.B,8);
								else
									val_byte |= quantize_color(c.R,8);
						
								// Worked case for R=0xFF, G=0x50, B=0x90: red level 7 times 8
								// gives 56, OR green level 2 gives 58, times 4 gives 232, OR blue
								// level 2 (4-level table) gives 234, written as 0xEA. The maximum,
								// 255, still fits in a byte.
								val_byte *=8;
								val_byte |= quantize_color(c.G,8);
								val_byte *=4;
								if(rev_checkbox.Checked)
									val_byte |= quantize_color(c.R,4);
								else
									val_byte |= quantize_color(c.B,4);
								sw.Write(byte2hex(val_byte));
								// A comma follows every value except the one for the last pixel of
								// the crop.
								if(!((k==(offsetx+target_sizex-1))&&(j==(offsety+target_sizey-1))))
									sw.Write(",");
								line_count++;
								// After nByte values the writer starts a new line and indents it
								// with a tab.
								if(line_count==nByte)
								{
									line_count = 0;
									sw.WriteLine("");
									sw.Write("\t");
								}
							}			
						}
						sw.WriteLine("};");
						sw.Close();
						return;
					}

					//============1-bit=================
					if(this.bit1_radio.Checked)
					{
						target_dept = 1;
						write_file_header(sw);
						byte b,val;
						int x,y,n,ln;
						int nByte = Int16.Parse(this.nbyte_textbox.Text);				
						ln = 0;
						// Walks the crop in bands 16 rows tall and writes two bytes per column:
						// rows y..y+7, then rows y+8..y+15, with the top row of each byte in bit
						// 7. Rows up to y+15 must exist in the bitmap, or GetPixel throws.
						for(y=offsety;y<offsety+target_sizey;y+=16)
						{
							for(x=offsetx;x<offsetx+target_sizex;x++)
							{
								// Each black pixel adds the current bit, which halves every row;
								// for example, with only rows 0 and 2 black the byte is 128 + 32 =
								// 160, or 0xA0.
								b = 128;
								val = 0;
								for(n=0;n<8;n++)
								{
							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								sw.Write(byte2hex(val));
								sw.Write(",");
						
								ln++;
								if(ln==nByte)
								{
									ln = 0;
									sw.WriteLine("");
								}
								b = 128;
								val = 0;
								for(n=8;n<16;n++)
								{
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								sw.Write(byte2hex(val));
								if(!((x==(offsetx+target_sizex-1))&&(y>=(offsety+target_sizey-1))))
									sw.Write(",");
								ln++;
								if(ln==nByte)
								{
									ln = 0;
									sw.WriteLine("");
									sw.Write("\t");
								}
							}
						}
						sw.WriteLine("};");
						sw.Close();
						return;
					}
					//===========12bit========================
					if(this.bit12_radio.Checked)
					{
						target_dept = 12;
						write_file_header(sw);
						int i,y,ln;
						int nByte = Int16.Parse(this.nbyte_textbox.Text);				
						ln = 0;
						for(y=offsety;y<offsety+target_sizey;y++)
						{
							// Packs two neighbouring pixels into three bytes from the high nibbles
							// of their channels: R1G1, B1R2, G2B2. Reading column i+1 needs an
							// even crop width.
							for(i=offsetx;i<offsetx+target_sizex;i+=2)
							{
								// Worked case for pixel 1 = (0xF3,0xA7,0x5C) and pixel 2 =
								// (0x12,0x34,0x56): 0xF0|0x0A gives 0xFA, 0x50|0x01 gives 0x51,
								// and 0x30|0x05 gives 0x35.
								Color c = source_bmp.GetPixel(i,y);
								byte val =0;
								if(!rev_checkbox.Checked)						
									val |= (byte)(c.R & 0xF0); // redish
								else
									val |= (byte)(c.B & 0xF0);
								val |= (byte)(c.G >> 4);  // greenish
								sw.Write(byte2hex(val)); // 1 pixel
								sw.Write(",");
								ln++;
								if(ln==nByte)
								{
									ln = 0;
									sw.WriteLine("");
									sw.Write("\t");
								}
								val = 0;
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B & 0xF0); // blueish
								else
									val |= (byte)(c.R & 0xF0); // blue 1 
								// The first pixel's blue nibble is already in val, so c can be
								// replaced by the second pixel here.
								c = source_bmp.GetPixel(i+1,y);			
								if(!rev_checkbox.Checked)
									val |= (byte)(c.R >> 4); //redish
								else
									val |= (byte)(c.B >> 4);
								sw.Write(byte2hex(val)); // 2 pixel
								sw.Write(",");
								ln++;
								if(ln==nByte)
								{
									ln = 0;
									sw.WriteLine("");
									sw.Write("\t");
								}

								val = 0;								
								val |= (byte)(c.G & 0xF0); // greenish	
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B >> 4); // blue 2
								else
									val |= (byte)(c.R >> 4);
								sw.Write(byte2hex(val)); // 3 pixel
								if(!((i==(offsetx+target_sizex-1))&&(y==(offsety+target_sizey-1))))
									sw.Write(",");

								ln++;
								if(ln==nByte)
								{
									ln = 0;
									sw.WriteLine("");
									sw.Write("\t");
								}
							}
						}
						sw.WriteLine("};");
						sw.Close();
					}
				}

				//================ TFT 262K ======================
				else if(lcd2_radio.Checked && bit16_radio.Checked)
				{
					// One 16-bit value per pixel: 5 bits, then 6 bits of green, then 5 bits.
					// Without the reverse box blue takes the top bits and red the bottom bits;
					// with it, red is on top.
					target_dept = 16;
					write_file_header(sw);
					int x,y,ln;
					int nByte = Int16.Parse(this.nbyte_textbox.Text);				
					ln = 0;
					for(y=offsety;y<offsety+target_sizey;y++)
					{
						for(x=offsetx;x<offsetx+target_sizex;x++)
						{
							// Worked case without reverse for R=255, G=128, B=0: 0 times 64 gives
							// 0, OR 128/4 = 32, times 32 gives 1024, OR 255/8 = 31 gives 1055,
							// printed as "0x041F".
							Color c = source_bmp.GetPixel(x,y);
							int val =0;
							if(rev_checkbox.Checked)						
								val |= c.R / 8; // redish
							else
								val |= c.B/ 8;
							val *= 64;	
							val |= c.G / 4;  // greenish
							val *= 32;
							if(rev_checkbox.Checked)
								val |= c.B / 8; //  blue
							else
								val |= c.R/ 8; 
							sw.Write(short2hex(val)); // 1 pixel
							if(!((x==(offsetx+target_sizex-1))&&(y==(offsety+target_sizey-1))))
								sw.Write(",");
							ln++;
							if(ln==nByte)
							{
								ln = 0;
								sw.WriteLine("");
								sw.Write("\t");
							}
						}
					}
					sw.WriteLine("};");
					sw.Close();
				}
				// This 1-bit layout can follow either display choice, since the format radios
				// share one group and at most one format branch writes.
				if(bit1d_radio.Checked)
				{
					target_dept = 1;
					write_file_header(sw);
					int line_count;
					int nByte = Int16.Parse(this.nbyte_textbox.Text);
					byte val_byte,val;				
					line_count = 0;
					// Bands 8 rows tall give one byte per column, with the top row in bit 0; for
					// example, with only rows 0 and 2 black the byte is 1 + 4 = 5, or 0x05. Rows
					// up to j+7 must exist in the bitmap.
					for(int j=this.offsety;j<this.offsety+this.target_sizey;j+=8)
					{
						for(int k = this.offsetx;k<this.offsetx+this.target_sizex;k++)
						{						
							val_byte = 0x1;
							val = 0;
							for(int n=0; n<8;n++)
							{
								Color c = source_bmp.GetPixel(k,j+n);
								if(check_black_pixel(c))
									val |= val_byte;
								val_byte *=2;
							}
							sw.Write(byte2hex(val));
							if(!((k==(offsetx+target_sizex-1))&&(j==(offsety+target_sizey-1))))
								sw.Write(",");
							line_count++;
							if(line_count==nByte)
							{
								line_count = 0;
								sw.WriteLine("");
								sw.Write("\t");
							}
						}			
					}
					sw.WriteLine("};");
					sw.Close();
				}
			}

		}
		//================= Gen file Binary =======================
		private void gen_bin_file()
		{
			
			// Writes the crop as raw bytes to one .bin file, using the same pixel layouts as
			// gen_h_file but with no text, commas or header block.
			SaveFileDialog fd = new SaveFileDialog();
			fd.Filter = "Bin files (*.bin)|*.bin";
			if(fd.ShowDialog()==DialogResult.OK)
			{
				target_name = fd.FileName;
				// Remembers the path and enables Send, which later uses it to find the files to
				// copy.
				generate_path = fd.FileName;
				send_menu.Enabled = true;
				this.target_sizex = (int)this.sizex_num.Value;
				this.target_sizey= (int)this.sizey_num.Value;
				FileStream fs = new FileStream(target_name,FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);
				if(this.lcd1_radio.Checked)
				{
					if(bit8_radio.Checked)					
					{
						// A non-blank name goes first. BinaryWriter writes a string as a
						// 7-bit-encoded length followed by its UTF-8 bytes.
						if(type2_textbox.Text.Trim()!="")
							bw.Write(type2_textbox.Text);
						int i;
						for(int j=this.offsety;j<this.offsety+this.target_sizey;j++)
						{
							for(i=this.offsetx;i<this.offsetx+this.target_sizex;i++)
							{
								Color c = source_bmp.GetPixel(i,j);
								byte val_byte = 0;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.R,8);
								else
									val_byte |= quantize_color(c.B,8);
						
								val_byte *=8;
								val_byte |= quantize_color(c.G,8);
								val_byte *=4;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.B,4);
								else
									val_byte |= quantize_color(c.R,4);
								bw.Write(val_byte);
							}			
						}
						// Closing the BinaryWriter also closes the FileStream beneath it.
						bw.Close();
						return;
					}
					if(this.bit1_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(type2_textbox.Text);
						byte b,val;
						int x,y,n;
						for(y=offsety;y<offsety+target_sizey;y+=16)
						{
							for(x=offsetx;x<offsetx+target_sizex;x++)
							{
								b = 128;
								val = 0;
								for(n=0;n<8;n++)
								{
							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);
								b = 128;
								val = 0;								
								for(n=8;n<16;n++)
								{							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);								
							}
						}						
						bw.Close();
						return;
					}
					if(this.bit12_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(type2_textbox.Text);
						int i;					
						for(int y=offsety;y<offsety+target_sizey;y++)
						{
							for(i=offsetx;i<offsetx+target_sizex;i+=2)
							{
								Color c = source_bmp.GetPixel(i,y);
								byte val =0;
								if(!rev_checkbox.Checked)						
									val |= (byte)(c.R & 0xF0); // redish
								else
									val |= (byte)(c.B & 0xF0);
								val |= (byte)(c.G >> 4);  // greenish
								bw.Write(val); // 1 pixel																
								val = 0;
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B & 0xF0); // blueish
								else
									val |= (byte)(c.R & 0xF0); // blue 1 
								c = source_bmp.GetPixel(i+1,y);			
								if(!rev_checkbox.Checked)
									val |= (byte)(c.R >> 4); //redish
								else
									val |= (byte)(c.B >> 4);
								bw.Write(val); // 2 pixel
								val = 0;								
								val |= (byte)(c.G & 0xF0); // greenish	
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B >> 4); // blue 2
								else
									val |= (byte)(c.R >> 4);
								bw.Write(val); // 3 pixel							
							}
						}						
						bw.Close();
					}
				}
				else if(lcd2_radio.Checked && bit16_radio.Checked)
				{
					if(type2_textbox.Text.Trim()!="")
						bw.Write(type2_textbox.Text);
					int x,y;
					for(y=offsety;y<offsety+target_sizey;y++)
					{
						for(x=offsetx;x<offsetx+target_sizex;x++)
						{
							Color c = source_bmp.GetPixel(x,y);
							int val =0;
							if(rev_checkbox.Checked)						
								val |= c.R / 8; // redish
							else
								val |= c.B/ 8; 
							val *= 64;	
							val |= c.G / 4;  // greenish
							val *= 32;
							if(rev_checkbox.Checked)
								val |= c.B / 8; //  blue
							else
								val |= c.R/ 8;
							// Bytes are written one at a time, so the high byte comes first; for
							// example 0x041F becomes 0x04, then 0x1F.
							byte b = (byte)(val >> 8); // 1 pixel
							bw.Write(b);
							b = (byte)(val & 0xFF);
							bw.Write(b);							
						}						
					}						
					bw.Close();
				}
			}
		}

		/// <summary>
		/// Writes the crop to numbered .bin files formed by appending a decimal number to the
		/// chosen path, for example "pic.bin0", "pic.bin1". Only the 16-bit branch starts a new
		/// file when a chunk fills; the other branches write everything into number 0.
		/// </summary>
		private void gen_bin_files()//for method 3
		{
			byte fnumber=0;
			int byte_counter = 0;
			// The chunk size is given in KB, so 8 means 8 × 1024 = 8192 pixel bytes per file; text
			// that is not a number throws before the dialog opens.
			int file_size = Int32.Parse(this.fsize_textbox.Text)*1024;
			
			SaveFileDialog fd = new SaveFileDialog();
			fd.Filter = "Bin files (*.bin)|*.bin";
			if(fd.ShowDialog()==DialogResult.OK)
			{
				target_name = fd.FileName+fnumber.ToString();
				generate_path = fd.FileName;
				send_menu.Enabled = true;
				this.target_sizex = (int)this.sizex_num.Value;
				this.target_sizey= (int)this.sizey_num.Value;
				FileStream fs = new FileStream(target_name,FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);

				if(this.lcd1_radio.Checked)
				{
					if(bit8_radio.Checked)					
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						// Each file starts with the optional name string and its one-byte chunk
						// number, which lets the reader tell the pieces apart.
						bw.Write(fnumber);
						int i;
						for(int j=this.offsety;j<this.offsety+this.target_sizey;j++)
						{
							for(i=this.offsetx;i<this.offsetx+this.target_sizex;i++)
							{
								Color c = source_bmp.GetPixel(i,j);
								byte val_byte = 0;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.R,8);
								else
									val_byte |= quantize_color(c.B,8);
						
								val_byte *=8;
								val_byte |= quantize_color(c.G,8);
								val_byte *=4;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.B,4);
								else
									val_byte |= quantize_color(c.R,4);
								bw.Write(val_byte);
							}			
						}
						bw.Close();
						return;
					}
					if(this.bit1_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						bw.Write(fnumber);
						byte b,val;
						int x,y,n;
						for(y=offsety;y<offsety+target_sizey;y+=16)
						{
							for(x=offsetx;x<offsetx+target_sizex;x++)
							{
								b = 128;
								val = 0;
								for(n=0;n<8;n++)
								{
							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);
								b = 128;
								val = 0;								
								for(n=8;n<16;n++)
								{							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);							
							}
						}						
						bw.Close();
						return;
					}
					if(this.bit12_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						bw.Write(fnumber);
						int i;					
						for(int y=offsety;y<offsety+target_sizey;y++)
						{
							for(i=offsetx;i<offsetx+target_sizex;i+=2)
							{
								Color c = source_bmp.GetPixel(i,y);
								byte val =0;
								if(!rev_checkbox.Checked)						
									val |= (byte)(c.R & 0xF0); // redish
								else
									val |= (byte)(c.B & 0xF0);
								val |= (byte)(c.G >> 4);  // greenish
								bw.Write(val); // 1 pixel																
								val = 0;
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B & 0xF0); // blueish
								else
									val |= (byte)(c.R & 0xF0); // blue 1 
								c = source_bmp.GetPixel(i+1,y);			
								if(!rev_checkbox.Checked)
									val |= (byte)(c.R >> 4); //redish
								else
									val |= (byte)(c.B >> 4);
								bw.Write(val); // 2 pixel
								val = 0;								
								val |= (byte)(c.G & 0xF0); // greenish	
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B >> 4); // blue 2
								else
									val |= (byte)(c.R >> 4);
								bw.Write(val); // 3 pixel							
							}
						}						
						bw.Close();
					}
				}
				else if(lcd2_radio.Checked && bit16_radio.Checked)
				{
					if(type2_textbox.Text.Trim()!="")
						bw.Write(type2_textbox.Text);
					bw.Write(fnumber);
					int x,y;
					for(y=offsety;y<offsety+target_sizey;y++)
					{
						for(x=offsetx;x<offsetx+target_sizex;x++)
						{
							Color c = source_bmp.GetPixel(x,y);
							int val =0;
							if(rev_checkbox.Checked)						
								val |= c.R / 8; // redish
							else
								val |= c.B/ 8;
							val *= 64;	
							val |= c.G / 4;  // greenish
							val *= 32;
							if(rev_checkbox.Checked)
								val |= c.B / 8; //  blue
							else
								val |= c.R/ 8; 
							byte b = (byte)(val >> 8); // 1 pixel
							bw.Write(b);
							byte_counter++;
							// Only pixel bytes are counted, not the header, and the check runs
							// after each byte, so the two bytes of one pixel can land in different
							// files. fnumber is a byte, so after 255 it wraps to 0.
							if(byte_counter == file_size)
							{
								bw.Close();
								byte_counter = 0;
								fnumber++;
								// If the last pixel byte exactly fills a chunk, the new file holds
								// only its header.
								target_name = fd.FileName+fnumber.ToString();
								fs = new FileStream(target_name,FileMode.Create);
								bw = new BinaryWriter(fs);
								if(type2_textbox.Text.Trim()!="")
									bw.Write(type2_textbox.Text);
								bw.Write(fnumber);							
							}
							b = (byte)(val & 0xFF);
							bw.Write(b);		
							byte_counter++;
							if(byte_counter == file_size)
							{
								bw.Close();
								byte_counter = 0;
								fnumber++;
								target_name = fd.FileName+fnumber.ToString();
								fs = new FileStream(target_name,FileMode.Create);
								bw = new BinaryWriter(fs);
								if(type2_textbox.Text.Trim()!="")
									bw.Write(type2_textbox.Text);
								bw.Write(fnumber);							
							}
						}						
					}						
					bw.Close();
				}
			}
		}
		/// <summary>
		/// Writes the same data as gen_bin_files to temp.bin in the current directory and copies it
		/// to the root of the drive letter in driveTextbox, overwriting any temp.bin there. An
		/// empty drive text writes nothing.
		/// </summary>
		private void gen_and_send_bin_files()//for method 4
		{
			byte fnumber=0;
			int byte_counter = 0;
			int file_size = Int32.Parse(this.fsize_textbox.Text)*1024;
			String path;
			
			if(this.driveTextbox.Text!="")
			{
				// The drive letter becomes a root path, for example "G" gives "G:\temp.bin".
				path = Directory.GetCurrentDirectory()+"\\temp.bin";
				this.target_sizex = (int)this.sizex_num.Value;
				this.target_sizey= (int)this.sizey_num.Value;
				FileStream fs = new FileStream(path,FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);

				if(this.lcd1_radio.Checked)
				{
					if(bit8_radio.Checked)					
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						bw.Write(fnumber);
						int i;
						for(int j=this.offsety;j<this.offsety+this.target_sizey;j++)
						{
							for(i=this.offsetx;i<this.offsetx+this.target_sizex;i++)
							{
								Color c = source_bmp.GetPixel(i,j);
								byte val_byte = 0;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.R,8);
								else
									val_byte |= quantize_color(c.B,8);
						
								val_byte *=8;
								val_byte |= quantize_color(c.G,8);
								val_byte *=4;
								if(!rev_checkbox.Checked)
									val_byte |= quantize_color(c.B,4);
								else
									val_byte |= quantize_color(c.R,4);
								bw.Write(val_byte);
							}			
						}
						bw.Close();
						File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
						return;
					}
					if(this.bit1_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						bw.Write(fnumber);
						byte b,val;
						int x,y,n;
						for(y=offsety;y<offsety+target_sizey;y+=16)
						{
							for(x=offsetx;x<offsetx+target_sizex;x++)
							{
								b = 128;
								val = 0;
								for(n=0;n<8;n++)
								{
							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);
								b = 128;
								val = 0;								
								for(n=8;n<16;n++)
								{							
									if(this.check_black_pixel(source_bmp.GetPixel(x,y+n)))
										val += b;
									b /= 2;
								}
								bw.Write(val);							
							}
						}						
						bw.Close();
						File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
						return;
					}
					if(this.bit12_radio.Checked)
					{
						if(type2_textbox.Text.Trim()!="")
							bw.Write(this.type2_textbox.Text);
						bw.Write(fnumber);
						int i;					
						for(int y=offsety;y<offsety+target_sizey;y++)
						{
							for(i=offsetx;i<offsetx+target_sizex;i+=2)
							{
								Color c = source_bmp.GetPixel(i,y);
								byte val =0;
								if(!rev_checkbox.Checked)						
									val |= (byte)(c.R & 0xF0); // redish
								else
									val |= (byte)(c.B & 0xF0);
								val |= (byte)(c.G >> 4);  // greenish
								bw.Write(val); // 1 pixel																
								val = 0;
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B & 0xF0); // blueish
								else
									val |= (byte)(c.R & 0xF0); // blue 1 
								c = source_bmp.GetPixel(i+1,y);			
								if(!rev_checkbox.Checked)
									val |= (byte)(c.R >> 4); //redish
								else
									val |= (byte)(c.B >> 4);
								bw.Write(val); // 2 pixel
								val = 0;								
								val |= (byte)(c.G & 0xF0); // greenish	
								if(!rev_checkbox.Checked)
									val |= (byte)(c.B >> 4); // blue 2
								else
									val |= (byte)(c.R >> 4);
								bw.Write(val); // 3 pixel							
							}
						}						
						bw.Close();
						File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
					}
				}
				else if(lcd2_radio.Checked && bit16_radio.Checked)
				{
					if(type2_textbox.Text.Trim()!="")
						bw.Write(type2_textbox.Text);
					bw.Write(fnumber);
					int x,y;
					for(y=offsety;y<offsety+target_sizey;y++)
					{
						for(x=offsetx;x<offsetx+target_sizex;x++)
						{
							Color c = source_bmp.GetPixel(x,y);
							int val =0;
							if(rev_checkbox.Checked)						
								val |= c.R / 8; // redish
							else
								val |= c.B/ 8;
							val *= 64;	
							val |= c.G / 4;  // greenish
							val *= 32;
							if(rev_checkbox.Checked)
								val |= c.B / 8; //  blue
							else
								val |= c.R/ 8; 
							byte b = (byte)(val >> 8); // 1 pixel
							bw.Write(b);
							byte_counter++;
							if(byte_counter == file_size)
							{
								bw.Close();
								// Each full chunk is copied over the same destination name before
								// temp.bin is recreated for the next chunk, so the destination
								// holds one chunk at a time.
								File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
								byte_counter = 0;
								fnumber++;
								fs = new FileStream(path,FileMode.Create);
								bw = new BinaryWriter(fs);
								if(type2_textbox.Text.Trim()!="")
									bw.Write(type2_textbox.Text);
								bw.Write(fnumber);							
							}
							b = (byte)(val & 0xFF);
							bw.Write(b);		
							byte_counter++;
							if(byte_counter == file_size)
							{
								bw.Close();
								File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
								byte_counter = 0;
								fnumber++;
								fs = new FileStream(path,FileMode.Create);
								bw = new BinaryWriter(fs);
								if(type2_textbox.Text.Trim()!="")
									bw.Write(type2_textbox.Text);
								bw.Write(fnumber);							
							}
						}						
					}						
					bw.Close();
					// A trailing partial chunk is copied; when the data ends exactly on a chunk
					// boundary, the header-only temp.bin created last is not copied.
					if(byte_counter>0)
						File.Copy(Directory.GetCurrentDirectory()+"\\temp.bin",driveTextbox.Text+":\\temp.bin",true);
				}
			}
		}

		#endregion
		/// <summary>
		/// Text output uses the declaration and the values-per-line box, so the binary-only inputs
		/// are disabled.
		/// </summary>
		private void method1_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.type_textbox.Enabled = true;
			this.nbyte_textbox.Enabled = true;
			this.fsize_textbox.Enabled = false;
			this.type2_textbox.Enabled = false;
			this.driveTextbox.Enabled = false;
		}

		/// <summary>
		/// Single binary output uses only the name string.
		/// </summary>
		private void method2_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.type2_textbox.Enabled = true;
			this.type_textbox.Enabled = false;
			this.nbyte_textbox.Enabled = false;
			this.fsize_textbox.Enabled = false;
			this.driveTextbox.Enabled = false;
		}

		/// <summary>
		/// Split binary output adds the chunk size and the drive letter to the name string.
		/// </summary>
		private void method3_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.type2_textbox.Enabled = true;
			this.fsize_textbox.Enabled = true;
			this.type_textbox.Enabled = false;
			this.nbyte_textbox.Enabled = false;
			this.driveTextbox.Enabled = true;
		}

		/// <summary>
		/// Send-while-generating needs the drive letter, the name string and the chunk size.
		/// </summary>
		private void method4_radio_CheckedChanged(object sender, System.EventArgs e)
		{
			this.driveTextbox.Enabled = true;
			this.type2_textbox.Enabled = true;
			this.fsize_textbox.Enabled = true;
			this.type_textbox.Enabled = false;
			this.nbyte_textbox.Enabled = false;
		}

		/// <summary>
		/// Copies every file that starts with the saved file name, up to a three-character
		/// extension, from the saved folder to the drive's temp.bin, each copy overwriting the
		/// last. generate_path is set before Send is enabled.
		/// </summary>
		private void send_menu_Click(object sender, System.EventArgs e)
		{
			int index = generate_path.LastIndexOf("\\");
			int index2 = generate_path.LastIndexOf(".");
			// For "C:\out\pic.bin", index is 6 and index2 is 10, so the length is 10 - 6 + 3 = 7
			// and Substring(7, 7) gives "pic.bin", which matches pic.bin, pic.bin0, pic.bin1 and
			// so on.
			String file_name_template = generate_path.Substring(index+1,(index2-index+3));
			// Cutting at the last backslash leaves the folder, here "C:\out".
			String path = generate_path.Remove(index);
			String[] files = Directory.GetFiles(path,file_name_template+"*");
			int numFile = files.GetLength(0);
			for(int i=0;i<numFile;i++)
				File.Copy(files[i],driveTextbox.Text+":\\temp.bin",true);
		}
	}
}
