using System;
using System.Reflection;
using System.Windows.Forms;
using bmp2h_conv;
using Xunit;

namespace bmp2h_conv.Tests
{
	public class Form1Tests
	{
		[Fact]
		public void Main_opens_the_window_on_TFT_64k_colors_and_h_file()
		{
			bool visible = false, tft = false, bit16 = false, method1 = false;
			string declaration = null;
			System.Drawing.Size picture = System.Drawing.Size.Empty;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				timer.Stop();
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
			typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

			Assert.True(visible);
			Assert.True(tft);
			Assert.True(bit16);
			Assert.True(method1);
			Assert.Equal("const unsigned short name[] = ", declaration);
			Assert.Equal(new System.Drawing.Size(107, 20), picture);
		}

		static T Get<T>(Form1 form, string name)
		{
			return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}
	}
}
