/*
 * Loads skin descriptions (an XML file naming an image plus client and stretch rectangles) and
 * caches each by its upper-cased file path; SkinDesign.draw paints one loaded item into a target
 * rectangle. loadDir loads every *.xml in a folder through loadXml. loadXml returns the cached
 * item, or parses a new one, returning null on any error. Failures are not cached, so a failed
 * file is read again on the next call. Drawing either stretches the whole image or cuts it into a
 * nine-slice grid around stretchArea.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using JalvaLia;

namespace Etc{
	/// <summary>
	/// 皮肤：项目的skins\名字.xml，如
	/// &lt;skin&gt;&lt;image&gt;button.png&lt;/image&gt;&lt;clientArea x="4" y="4" width="92" height="22"/&gt;&lt;/skin&gt;
	/// image是同一目录下的图像文件，clientArea是图像中放文字的区域。可选：
	/// &lt;stretchArea x= y= width= height=/&gt;九宫格的中间一块（四角原大小，四边沿一个方向拉伸，中间两个方向拉伸），缺省同clientArea；
	/// &lt;clipMode&gt;9&lt;/clipMode&gt;切分方式：9九宫格（缺省），stretch整张拉伸。
	/// </summary>
	public class Skin{
		/// <summary>
		/// Rectangles are in the image's own pixel coordinates; clipMode stays "9" unless the file
		/// sets it.
		/// </summary>
		public class Item{
			public Rectangle clientArea;
			public Rectangle stretchArea;
			public string clipMode="9";
			public string imageFile="";	//image的文件名
			public Image image;
		}

		/// <summary>
		/// Keys are upper-cased paths, so the same file named with different letter case shares one
		/// entry.
		/// </summary>
		private Dictionary<string,Item> items=new Dictionary<string,Item>();

		//加载目录下所有皮肤文件。
		public void loadDir(string dir){
			if(!Directory.Exists(dir)) return;
			string[] files=Directory.GetFiles(dir,"*.xml");
			for(int i=0;i<files.Length;i++){
				loadXml(files[i]);
			}
		}

		//无法加载返回null。
		public Item loadXml(string xmlFile){
			Item item;
			if(items.TryGetValue(xmlFile.ToUpper(),out item)) return item;
			try{
				XmlDocument xDoc=new XmlDocument();
				xDoc.Load(xmlFile);
				item=new Item();
				item.imageFile=xDoc.SelectSingleNode("/skin/image").InnerText;
				// The image path is relative to the XML file's folder. Reading all bytes first
				// means the image file is closed as soon as it is read.
				item.image=new Bitmap(Image.FromStream(new MemoryStream(File.ReadAllBytes(FileOperation.extractFilePath(xmlFile)+item.imageFile))));	//转成32位：Mono下调色板图像做不出画刷
				item.clientArea=readRect(xDoc.SelectSingleNode("/skin/clientArea"));
				XmlNode node=xDoc.SelectSingleNode("/skin/stretchArea");
				// Without stretchArea, the client area also serves as the nine-slice middle.
				item.stretchArea=node==null?item.clientArea:readRect(node);
				node=xDoc.SelectSingleNode("/skin/clipMode");
				if(node!=null) item.clipMode=node.InnerText;
			}
			catch(Exception){
				// A missing element or attribute, a bad number, or an unreadable image all end
				// here.
				return null;
			}
			items[xmlFile.ToUpper()]=item;
			return item;
		}

		/// <summary>
		/// Needs x, y, width and height attributes; a missing one throws, and loadXml catches it.
		/// </summary>
		private static Rectangle readRect(XmlNode node){
			return new Rectangle(
				Convert.ToInt32(node.Attributes["x"].Value),Convert.ToInt32(node.Attributes["y"].Value),
				Convert.ToInt32(node.Attributes["width"].Value),Convert.ToInt32(node.Attributes["height"].Value));
		}
	}

	public class SkinDesign:Skin{
		//把皮肤图像画到矩形中：九宫格时四角原大小，四边沿一个方向拉伸，中间（stretchArea）两个方向拉伸；stretch整张拉伸。
		public static void draw(Graphics canvas,Skin.Item img,Rectangle itemRect){
			if(img.clipMode.Equals("stretch")){
				// In stretch mode the whole image is scaled to the target, ignoring the areas.
				canvas.DrawImage(img.image,itemRect);
				return;
			}
			Rectangle r=img.stretchArea;
			// Example: a 100x30 image with stretchArea (4,4,92,22) gives sx {0,4,96,100} and sy
			// {0,4,26,30}. A target of (10,10,200,40) gives dx {10,14,206,210} and dy
			// {10,14,46,50}, so the corners stay 4 pixels wide.
			int[] sx={0,r.X,r.Right,img.image.Width};
			int[] sy={0,r.Y,r.Bottom,img.image.Height};
			int[] dx={itemRect.X,itemRect.X+r.X,itemRect.Right-img.image.Width+r.Right,itemRect.Right};
			int[] dy={itemRect.Y,itemRect.Y+r.Y,itemRect.Bottom-img.image.Height+r.Bottom,itemRect.Bottom};
			//每块用只取这一块图像的画刷拉伸着画：DrawImage在Mono下拉伸时会混入相邻块的像素，画刷在块的边缘翻转取样，只用这一块自己的像素
			for(int i=0;i<3;i++){
				for(int j=0;j<3;j++){
					Rectangle src=Rectangle.FromLTRB(sx[j],sy[i],sx[j+1],sy[i+1]),dest=Rectangle.FromLTRB(dx[j],dy[i],dx[j+1],dy[i+1]);
					// If the target is narrower than the two side columns, e.g. 6 pixels here,
					// dx[2] falls below dx[1] and the middle column is skipped.
					if(src.Width<=0||src.Height<=0||dest.Width<=0||dest.Height<=0) continue;	//空的块画刷做不出来
					using(TextureBrush brush=new TextureBrush(img.image,WrapMode.TileFlipXY,src)){
						brush.TranslateTransform(dest.X,dest.Y);
						// Scaling is applied before the translation, so source pixel (x,y) of the
						// block lands at (dest.X + x*scaleX, dest.Y + y*scaleY), exactly filling
						// dest.
						brush.ScaleTransform((float)dest.Width/src.Width,(float)dest.Height/src.Height);
						canvas.FillRectangle(brush,dest);
					}
				}
			}
		}
	}
}
