/*
 * Shows one image that can be dragged, zoomed with the wheel, rotated in 90° steps and saved as
 * JPEG. The path constructor loads a preview and keeps the path, so btnLoadoriginal can reload the
 * file at full size; the ImageSource constructor shows the given image and keeps no path.
 * Window_Loaded wires the image's mouse handlers, which share isDragDropInEffect and pos.
 * Window_MouseDown reads the same flag, so pressing on the image moves the image rather than the
 * window.
 */
using ParkSetting.Common;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ParkSettingManage.Windows
{
	/// <summary>
	/// 图片查看窗口
	/// </summary>
	public partial class ImageViewWin : Window
	{

		public ImageViewWin(string imagePath, string imageName = "")
		{
			InitializeComponent();
			btnLoadoriginal.Visibility = Visibility.Visible;
			_ImageName = imageName;
			_ImagePath = imagePath;
			GetContrastsImage(imagePath);
            btnSave.ToolTip = Common.Core.LanguagerManager.GetLngValue("ln_ctr_save",btnSave.ToolTip.ToString());
            btnRotate.ToolTip = Common.Core.LanguagerManager.GetLngValue("ln_ctr_revolve", btnRotate.ToolTip.ToString());
		}

		public ImageViewWin(ImageSource image, string imageName = "")
		{
			InitializeComponent();
			img.Source = image;
			_ImageName = imageName;
		}
		string _ImageName = "";
		string _ImagePath = "";
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			img.MouseLeftButtonDown += img_MouseLeftButtonDown;
			img.MouseLeftButtonUp += img_MouseLeftButtonUp;
			img.MouseMove += img_MouseMove;
		}

		/// <summary>
		/// 获取对比图
		/// </summary>
		/// <param name="path">相对路径</param>
		private void GetContrastsImage(string path,bool isoriginal = false)
		{
            try
            {
				// A path that is not an existing file is tried relative to
				// ShareData.Parkinfo.ImagePath. If neither exists, the current image stays as it
				// is, and load errors are logged rather than thrown.
				string imgPath = path;
				FileInfo file = new FileInfo(path); 
				if (!file.Exists)
				{
					imgPath = Path.Combine(ShareData.Parkinfo.ImagePath, path);
				}
                if (File.Exists(imgPath))
                {
                    img.Source = null;
					if (isoriginal)
					{
						img.Source = ImageHelper.LoadBitmapByFileName(imgPath, 0);
					}
					else
						img.Source = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(imgPath, 600);
                }
            }
            catch (System.Exception ex)
            {
                ShareData.Loger.Error(ex);
            }
		}

		/// <summary>
		/// 鼠标按下
		/// </summary>
		/// <param name="sender">一般为btn</param>
		/// <param name="e"></param>
		private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The image's handler sets the flag before this bubbled event arrives, so a press on
			// the image does not start a window drag.
			if (e.LeftButton == MouseButtonState.Pressed && !isDragDropInEffect)
			{
				DragMove();
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// 图片拉动时做标志
		/// </summary>
		private bool isDragDropInEffect = false;
		/// <summary>
		/// Pointer position relative to gdimgContent, recorded when an image drag starts.
		/// </summary>
		Point pos = new Point();
		/// <summary>
		/// Uniform image margin, accumulated from mouse-wheel deltas.
		/// </summary>
		int margin = 0;

		/// <summary>
		/// 鼠标按下
		/// </summary>
		private void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			isDragDropInEffect = true;
			pos = e.GetPosition(gdimgContent);
			img.Cursor = Cursors.Hand;
		}
		/// <summary>
		/// 鼠标松开
		/// </summary>
		private void img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (isDragDropInEffect)
			{
				isDragDropInEffect = false;
			}
		}

		/// <summary>
		/// 图片移动
		/// </summary>
		private void img_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed && isDragDropInEffect)
			{
				//移动图片的位置
				var tempPos = e.GetPosition(gdimgContent);
				// Both positions are relative to gdimgContent, so the delta is how far the pointer
				// has moved off the grab point. Shifting the element by it puts the grab point
				// back under the pointer, which is why pos is not reset here.
				var deltaRight = tempPos.X - pos.X;
				var deltaDown = tempPos.Y - pos.Y;
				Canvas.SetLeft(gdimgContent, Canvas.GetLeft(gdimgContent) + deltaRight);
				Canvas.SetTop(gdimgContent, Canvas.GetTop(gdimgContent) + deltaDown);
			}
		}

		private void img_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Once the rendered height is 100 or less, positive deltas are ignored and the margin
			// stops growing. Otherwise a delta of 120 adds 12 to the margin, and -120 subtracts
			// 12.
			if (img.ActualHeight <= 100 && e.Delta > 0)//如果图片小的一定程度，就不让放大了。否则没有意义
			{ }
			else
			{
				margin = margin + e.Delta / 10;
				img.Margin = new Thickness(margin);
			}
		}

		/// <summary>
		/// 记录旋转次数(顺时针)
		/// </summary>
		int rotateSum = 0;
		/// <summary>
		///旋转90度图片
		/// </summary>
		private void btnRotate_Click(object sender, RoutedEventArgs e)
		{
			// The angle is absolute (rotateSum × 90 about the current centre), so the fourth click
			// gives 360 and matches the start.
			double x = img.ActualWidth / 2;
			double y = img.ActualHeight / 2;
			rotateSum++;
			RotateTransform r = new RotateTransform(rotateSum * 90, x, y);
			img.RenderTransform = r;

		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "jpg文件(*.jpg)|*.jpg|png文件(*.png)|*.png";
			if (!_ImageName.IsEmpty())
			{
				sfd.FileName = _ImageName;
			}
			if (sfd.ShowDialog().Value)
			{
				//处理旋转的图片
				if (img.Source is WriteableBitmap)
				{
					RenderTargetBitmap renderBitmap =
						new RenderTargetBitmap((int)img.ActualWidth, (int)img.ActualHeight, 96, 96, PixelFormats.Default);
					img.Measure(img.RenderSize);
					img.Arrange(new Rect(img.RenderSize));
					renderBitmap.Render(img);
					BitmapEncoder encoder = new JpegBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
					FileStream output = new FileStream(sfd.FileName, FileMode.Create);
					encoder.Save(output);
					output.Close();
				}
				else
				{
					BitmapSource source = img.Source as BitmapSource;
					if (source == null)
					{
						return;
					}
					BitmapEncoder encoder = new JpegBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(source));
					FileStream output = new FileStream(sfd.FileName, FileMode.Create);
					encoder.Save(output);
					output.Close();
				}
			}
		}

		private void btnLoadoriginal_Click(object sender, RoutedEventArgs e)
		{
			// Reloads the stored path with isoriginal true, replacing the preview.
			GetContrastsImage(_ImagePath, true);
		}

    }
}
