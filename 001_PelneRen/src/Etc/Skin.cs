using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using JalvaLia;

namespace Etc{
	/// <summary>
	/// 皮肤：项目的skins\名字.xml，如
	/// &lt;skin&gt;&lt;image&gt;button.png&lt;/image&gt;&lt;clientArea x="4" y="4" width="92" height="22"/&gt;&lt;/skin&gt;
	/// image是同一目录下的图像文件，clientArea是图像中放文字的区域。
	/// </summary>
	public class Skin{
		public class Item{
			public Rectangle clientArea;
			public Image image;
		}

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
				XmlNode node=xDoc.SelectSingleNode("/skin/clientArea");
				item=new Item();
				item.image=Image.FromStream(new MemoryStream(File.ReadAllBytes(FileOperation.extractFilePath(xmlFile)+xDoc.SelectSingleNode("/skin/image").InnerText)));
				item.clientArea=new Rectangle(
					Convert.ToInt32(node.Attributes["x"].Value),Convert.ToInt32(node.Attributes["y"].Value),
					Convert.ToInt32(node.Attributes["width"].Value),Convert.ToInt32(node.Attributes["height"].Value));
			}
			catch(Exception){
				return null;
			}
			items[xmlFile.ToUpper()]=item;
			return item;
		}
	}

	public class SkinDesign:Skin{
		//把皮肤图像拉伸画到矩形中。
		public static void draw(Graphics canvas,Skin.Item img,Rectangle itemRect){
			canvas.DrawImage(img.image,itemRect);
		}
	}
}
