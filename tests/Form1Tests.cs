/*
 * Tests Form1 without a user by reaching its private fields and handlers through reflection:
 * handlers get a null sender and EventArgs.Empty, and mouse events are raised on source_picbox
 * through Control's protected On* methods. Load saves a generated bitmap into a per-instance temp
 * folder and runs load_menu_Click; Generate does the same for gen_menu_Click. Both call Answer
 * first, because each handler then waits in a modal file dialog, and the timer that Answer starts
 * fills in that dialog. Values pulls the hex literals from the body of a generated header so the
 * tests can compare them with hand-worked pixel values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace bmp2h_conv.Tests
{
	public class Form1Tests
	{
		/// <summary>
		/// Non-public instance members: the form's fields and handlers, and Control's protected
		/// mouse methods.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		// The default ".bin code" name as BinaryWriter writes it: its length, then its characters.
		static readonly byte[] Image1 = { 6, (byte)'i', (byte)'m', (byte)'a', (byte)'g', (byte)'e', (byte)'1' };
		/// <summary>
		/// Created when the class is constructed, so each test gets its own empty folder for
		/// pictures and outputs.
		/// </summary>
		readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		[Fact]
		public void Main_opens_the_window_on_TFT_64k_colors_and_h_file()
		{
			// Values are captured inside the tick and asserted only after Invoke returns, once the
			// tick has closed the form.
			bool visible = false, tft = false, bit16 = false, method1 = false;
			string declaration = null;
			Size picture = Size.Empty;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				timer.Stop();
				// The first open form is the one Main showed.
				Form1 form = (Form1)Application.OpenForms[0];
				visible = form.Visible;
				tft = Get<RadioButton>(form, "lcd2_radio").Checked;
				bit16 = Get<RadioButton>(form, "bit16_radio").Checked;
				method1 = Get<RadioButton>(form, "method1_radio").Checked;
				declaration = Get<TextBox>(form, "type_textbox").Text;
				picture = Get<PictureBox>(form, "pictureBox1").Image.Size;
				form.Close();
			};
			timer.Start();
			// Main is a private static method with no parameters, hence the null target and null
			// arguments.
			typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			timer.Dispose();

			Assert.True(visible);
			Assert.True(tft);
			Assert.True(bit16);
			Assert.True(method1);
			Assert.Equal("const unsigned short name[] = ", declaration);
			Assert.Equal(new Size(107, 20), picture);
		}

		[Fact]
		public void Load_lists_the_picture_and_takes_its_size()
		{
			Form1 form = Load(Formats());

			string info = Get<TextBox>(form, "bmpinfo_textbox").Text;
			Assert.Contains("width : 4\r\n", info);
			Assert.Contains("heigth : 16\r\n", info);
			// Both sizes come from the loaded 4 x 16 picture.
			Assert.Equal(4, Get<NumericUpDown>(form, "sizex_num").Value);
			Assert.Equal(16, Get<NumericUpDown>(form, "sizey_num").Value);
			Assert.True(Get<MenuItem>(form, "gen_menu").Enabled);
			Bitmap shown = (Bitmap)Get<PictureBox>(form, "source_picbox").Image;
			Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(0, 5).ToArgb());
			Assert.Equal(Color.White.ToArgb(), shown.GetPixel(2, 5).ToArgb());
		}

		[Fact]
		public void Crop_is_clamped_inside_the_picture_and_moved_by_a_left_drag()
		{
			Form1 form = Load(Formats());
			NumericUpDown width = Get<NumericUpDown>(form, "sizex_num");
			// 100 is wider than the picture, so the value is clamped back to its width of 4.
			width.Value = 100;
			Assert.Equal(4, width.Value);
			width.Value = 2;
			Get<NumericUpDown>(form, "sizey_num").Value = 1;

			// Dragging to (-5, 40) puts a 2 x 1 crop at x 0 and the last row, y 15, which is black
			// at (0,15) and white at (1,15): 0x0000,0xFFFF.
			Mouse(form, "OnMouseDown", 0, 0);
			Mouse(form, "OnMouseMove", -5, 40);
			Assert.Equal("0x0000,0xFFFF", string.Join(",", Values(GenerateHeader(form))));
			Mouse(form, "OnMouseUp", -5, 40);

			// This drag leaves the crop at (1,1): cyan (1,1) gives 0xFFE0 and white (2,1) gives
			// 0xFFFF.
			Mouse(form, "OnMouseDown", 0, 0);
			Mouse(form, "OnMouseMove", 1, 1);
			Mouse(form, "OnMouseUp", 1, 1);
			// Mouse always reports the left button, so this move after OnMouseUp shows that the
			// crop stays put once the drag has ended.
			Mouse(form, "OnMouseMove", 3, 3);
			Assert.Equal("0xFFE0,0xFFFF", string.Join(",", Values(GenerateHeader(form))));

			// Reloading restores the full width and the crop origin, so the output again starts
			// with pixels (0,0) and (1,0).
			Answer(Path.Combine(folder, "picture.bmp"));
			Call(form, "load_menu_Click");
			Assert.Equal(4, width.Value);
			Assert.Equal("0xC5B4,0x51A2", string.Join(",", Values(GenerateHeader(form)).Take(2)));
		}

		/// <summary>
		/// In 16-bit output the fields are blue, green, red from the high bits down, and reverse
		/// swaps them to red, green, blue. For A5B6C7, blue 0xC7&gt;&gt;3 = 24, green 0xB6&gt;&gt;2
		/// = 45 and red 0xA5&gt;&gt;3 = 20 pack to 0xC5B4, or to 0xA5B8 when reversed.
		/// </summary>
		[Theory]
		[InlineData("lcd1_radio", "bit8_radio", false, "0xB7,0x05,0xFF,0xFF,0xE1,0x1F")]
		[InlineData("lcd1_radio", "bit12_radio", false, "0xAB,0xC1,0x35,0xFF,0xFF,0xFF,0xF0,0x50,0xFF")]
		[InlineData("lcd1_radio", "bit12_radio", false, "0xAB,0xC1,0x35,0xFF,0xFF,0xFF,0xF0,0x50,0xFF", 3)]
		[InlineData("lcd1_radio", "bit1_radio", false, "0x00,0x41,0x80,0x00,0x00,0x00,0x00,0x00")]
		[InlineData("lcd2_radio", "bit16_radio", false, "0xC5B4,0x51A2,0xFFFF,0xFFFF,0x501F,0xFFE0")]
		[InlineData("lcd2_radio", "bit16_radio", true, "0xA5B8,0x11AA,0xFFFF,0xFFFF,0xF80A,0x07FF")]
		[InlineData("lcd2_radio", "bit1d_radio", false, "0x00,0x01,0x00,0x00,0x82,0x00,0x00,0x00")]
		public void Header_holds_the_declaration_and_the_values_of_each_format(string lcd, string format, bool reverse, string values, int width = 4)
		{
			// In 8-bit output, red 0xA5 and green 0xB6 each quantize to 5 of 8 levels and blue
			// 0xC7 to 3 of 4, and these pack as 101 101 11 = 0xB7. The width-3 case shows that
			// 3-pixel rows give the same first nine 12-bit bytes as 4-pixel rows.
			Form1 form = Load(Formats());
			Get<NumericUpDown>(form, "sizex_num").Value = width;
			Get<RadioButton>(form, lcd).Checked = true;
			// Dark pixels are (1,0), (0,9) and (0,15). In bit1 output each column takes two bytes
			// with the top row as the high bit, so column 0 rows 8 to 15 give 0x41. In bit1d
			// output each 8-row band takes one byte per column with the top row as the low bit, so
			// 0x01 and 0x82 appear.
			Get<RadioButton>(form, format).Checked = true;
			Get<CheckBox>(form, "rev_checkbox").Checked = reverse;

			string[] lines = GenerateHeader(form);
			Assert.StartsWith("// bmp to header file convertor", lines[1]);
			Assert.Equal("// target width : " + width, lines[8]);
			Assert.Equal(Get<TextBox>(form, "type_textbox").Text, lines[11]);
			Assert.Equal("{", lines[12]);
			// The first data line holds as many literals as the per-line count in nbyte_textbox.
			Assert.Equal(int.Parse(Get<TextBox>(form, "nbyte_textbox").Text), Regex.Matches(lines[13], "0x").Count);
			Assert.Equal("};", lines.Last().Trim());
			// Fails if any two literals are joined without a separator.
			Assert.DoesNotMatch("[0-9A-F]0x", string.Join("", lines.Skip(13)));
			// The trailing commas stop a shorter expected value such as 0xFF from matching the
			// start of 0xFFE0.
			Assert.StartsWith(values + ",", string.Join(",", Values(lines)) + ",");
		}

		[Fact]
		public void Bin_file_holds_the_length_prefixed_name_then_the_pixel_bytes()
		{
			Form1 form = Load(Formats());
			Get<RadioButton>(form, "method2_radio").Checked = true;

			// The 7-byte name is followed by 2 bytes per pixel, high byte first.
			byte[] named = File.ReadAllBytes(Generate(form, "named.bin"));
			Assert.Equal(7 + 4 * 16 * 2, named.Length);
			Assert.Equal(Image1.Concat(new byte[] { 0xC5, 0xB4, 0x51, 0xA2 }), named.Take(11));
			// Bytes 15 to 18 hold pixels 4 and 5, which are (0,1) and (1,1): 0x501F and 0xFFE0.
			Assert.Equal(new byte[] { 0x50, 0x1F, 0xFF, 0xE0 }, named.Skip(15).Take(4));

			// A blank name drops the name prefix and leaves only the pixel bytes.
			Get<TextBox>(form, "type2_textbox").Text = " ";
			byte[] blank = File.ReadAllBytes(Generate(form, "blank.bin"));
			Assert.Equal(named.Skip(7), blank);
		}

		[Fact]
		public void Multiple_bin_files_split_the_TFT_data_every_file_size()
		{
			Form1 form = Load(Chunks());
			Get<RadioButton>(form, "method3_radio").Checked = true;
			// A file size of 1 splits the data every 1024 bytes. The 1152 bytes of 24 x 24 pixels
			// therefore make file 0 with 1024 bytes and file 1 with 128 bytes, and each file
			// starts with the name and a one-byte file index.
			Get<TextBox>(form, "fsize_textbox").Text = "1";

			string path = Generate(form, "name.bin");
			byte[] first = File.ReadAllBytes(path + "0"), second = File.ReadAllBytes(path + "1");
			Assert.Equal(8 + 1024, first.Length);
			Assert.Equal(Image1.Concat(new byte[] { 0 }), first.Take(8));
			Assert.Equal(new byte[] { 0xFF, 0xE0 }, first.Skip(8 + 1022));
			Assert.Equal(8 + 24 * 24 * 2 - 1024, second.Length);
			Assert.Equal(Image1.Concat(new byte[] { 1, 0x50, 0x1F }), second.Take(10));
			Assert.False(File.Exists(path + "2"));
		}

		[Fact]
		public void Send_copies_each_chunk_to_the_drive_and_needs_a_drive()
		{
			Form1 form = Load(Chunks());
			Get<RadioButton>(form, "method4_radio").Checked = true;
			Get<TextBox>(form, "fsize_textbox").Text = "1";
			string drive = Directory.CreateDirectory(Path.Combine(folder, "G:")).FullName;
			string work = Directory.GetCurrentDirectory();
			// temp.bin is looked up in the current directory, which points at the test folder
			// until the finally block restores it for the other tests.
			Directory.SetCurrentDirectory(folder);
			try
			{
				Call(form, "gen_menu_Click");
				// The drive ends up holding the last chunk, the one with index 1.
				byte[] sent = File.ReadAllBytes(Path.Combine(drive, "temp.bin"));
				Assert.Equal(8 + 24 * 24 * 2 - 1024, sent.Length);
				Assert.Equal(Image1.Concat(new byte[] { 1, 0x50, 0x1F }), sent.Take(10));

				File.Delete(Path.Combine(drive, "temp.bin"));
				File.Delete(Path.Combine(folder, "temp.bin"));
				// With no drive entered, nothing is written to the drive or to the folder.
				Get<TextBox>(form, "driveTextbox").Text = "";
				Call(form, "gen_menu_Click");
				Assert.False(File.Exists(Path.Combine(drive, "temp.bin")));
				Assert.False(File.Exists(Path.Combine(folder, "temp.bin")));

				Get<TextBox>(form, "driveTextbox").Text = "G";
				Get<RadioButton>(form, "lcd1_radio").Checked = true;
				// One byte per pixel gives 576 bytes, which fit in a single chunk.
				Call(form, "gen_menu_Click");
				Assert.Equal(8 + 24 * 24, File.ReadAllBytes(Path.Combine(drive, "temp.bin")).Length);
			}
			finally
			{
				Directory.SetCurrentDirectory(work);
			}
		}

		[Fact]
		public void Quantize_color_gives_the_first_level_at_or_above_the_value()
		{
			Form1 form = new Form1();
			MethodInfo quantize = typeof(Form1).GetMethod("quantize_color", Private);
			// Wraps the private method so that plain ints can be passed as the byte value and the
			// level count.
			Func<int, int, byte> level = (value, levels) => (byte)quantize.Invoke(form, new object[] { (byte)value, levels });
			// With 4 levels each level spans 64: 0x40 is still level 0, and 0x41 moves to level 1.
			Assert.Equal(new byte[] { 0, 1, 3 }, new[] { level(0x40, 4), level(0x41, 4), level(0xFF, 4) });
			Assert.Equal(new byte[] { 0, 1, 3, 7 }, new[] { level(0x20, 8), level(0x21, 8), level(0x70, 8), level(0xFF, 8) });
			Assert.Equal(new byte[] { 0, 1, 15 }, new[] { level(0x10, 16), level(0x11, 16), level(0xFF, 16) });
		}

		[Fact]
		public void A_pixel_is_black_when_its_RGB_vector_is_shorter_than_128()
		{
			Form1 form = new Form1();
			MethodInfo black = typeof(Form1).GetMethod("check_black_pixel", Private);
			Func<int, int, int, bool> dark = (r, g, b) => (bool)black.Invoke(form, new object[] { Color.FromArgb(r, g, b) });
			// The vector length of (127,0,0) is 127. For (100,50,50) it is about 122.5, which
			// counts as black, and for (80,80,80) it is about 138.6, which does not.
			Assert.True(dark(127, 0, 0));
			Assert.False(dark(128, 0, 0));
			Assert.True(dark(100, 50, 50));
			Assert.False(dark(80, 80, 80));
		}

		[Fact]
		public void Choosing_a_panel_enables_its_formats_and_a_format_sets_the_declaration()
		{
			Form1 form = new Form1();
			Func<string, RadioButton> radio = name => Get<RadioButton>(form, name);
			TextBox declaration = Get<TextBox>(form, "type_textbox"), perLine = Get<TextBox>(form, "nbyte_textbox");
			string[] formats = { "bit1_radio", "bit8_radio", "bit12_radio", "bit16_radio" };

			// The TFT panel supports only bit16, and the other panel only the remaining three
			// formats.
			radio("lcd1_radio").Checked = true;
			Assert.Equal(new[] { true, true, true, false }, formats.Select(n => radio(n).Enabled));
			Assert.True(radio("bit8_radio").Checked);
			Assert.Equal("const unsigned char name[] = ", declaration.Text);
			radio("bit12_radio").Checked = true;
			Assert.Equal("12", perLine.Text);
			radio("bit1_radio").Checked = true;
			Assert.Equal("const unsigned char font[] = ", declaration.Text);
			Assert.Equal("8", perLine.Text);

			radio("lcd2_radio").Checked = true;
			Assert.Equal(new[] { false, false, false, true }, formats.Select(n => radio(n).Enabled));
			Assert.True(radio("bit16_radio").Checked);
			Assert.Equal("const unsigned short name[] = ", declaration.Text);
		}

		static T Get<T>(Form1 form, string name)
		{
			// Reads a private field, typically a control, by its exact name.
			return (T)typeof(Form1).GetField(name, Private).GetValue(form);
		}

		static void Call(Form1 form, string handler)
		{
			typeof(Form1).GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		// Answers the Open or Save dialog that the next call opens, as a user would: types the path
		// into its file-name box and clicks Open or Save.
		static void Answer(string path)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Polls until a modal form exists and stops the timer only then, so a dialog that
				// opens late is still answered.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
				if (dialog == null)
					return;
				timer.Stop();
				// Searches depth first, parent before children, for the first editable file-name
				// combo and then for the Open or Save button.
				Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				Descendants(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
			timer.Start();
		}

		static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls)
				foreach (Control control in new[] { child }.Concat(Descendants(child)))
					yield return control;
		}

		static void Mouse(Form1 form, string raise, int x, int y)
		{
			// Raises the event on the picture box with the left button, one click and no wheel
			// delta.
			typeof(Control).GetMethod(raise, Private).Invoke(Get<PictureBox>(form, "source_picbox"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		static IEnumerable<string> Values(string[] lines)
		{
			// Skips everything before the "{" line, so hex values in the header's comment lines
			// are not counted.
			return Regex.Matches(string.Join("\n", lines.SkipWhile(l => l != "{")), "0x[0-9A-F]+").Cast<Match>().Select(m => m.Value);
		}

		string Generate(Form1 form, string name)
		{
			string path = Path.Combine(folder, name);
			Answer(path);
			Call(form, "gen_menu_Click");
			return path;
		}

		string[] GenerateHeader(Form1 form)
		{
			// A new name on every call means each header is read from a fresh file.
			return File.ReadAllLines(Generate(form, Guid.NewGuid().ToString("N") + ".h"));
		}

		Form1 Load(Bitmap picture)
		{
			string path = Path.Combine(folder, "picture.bmp");
			// Every load overwrites the same picture.bmp, which the crop test reopens.
			picture.Save(path, ImageFormat.Bmp);
			Form1 form = new Form1();
			Answer(path);
			Call(form, "load_menu_Click");
			return form;
		}

		// 4 x 16, white but for a few pixels whose values are worked out in the tests.
		static Bitmap Formats()
		{
			Bitmap picture = new Bitmap(4, 16);
			using (Graphics g = Graphics.FromImage(picture))
				g.Clear(Color.White);
			picture.SetPixel(0, 0, Color.FromArgb(0xA5, 0xB6, 0xC7));
			picture.SetPixel(1, 0, Color.FromArgb(0x12, 0x34, 0x56));
			picture.SetPixel(0, 1, Color.FromArgb(0xFF, 0x00, 0x50));
			picture.SetPixel(1, 1, Color.FromArgb(0x00, 0xFF, 0xFF));
			picture.SetPixel(0, 9, Color.Black);
			picture.SetPixel(0, 15, Color.Black);
			return picture;
		}

		// 24 x 24 black: pixel 511 ends the first 1 KB of 16-bit data and pixel 512 starts the second.
		static Bitmap Chunks()
		{
			Bitmap picture = new Bitmap(24, 24);
			using (Graphics g = Graphics.FromImage(picture))
				g.Clear(Color.Black);
			picture.SetPixel(511 % 24, 511 / 24, Color.FromArgb(0x00, 0xFF, 0xFF));
			picture.SetPixel(512 % 24, 512 / 24, Color.FromArgb(0xFF, 0x00, 0x50));
			return picture;
		}
	}
}
