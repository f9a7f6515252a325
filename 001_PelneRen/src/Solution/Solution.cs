/*
 * Keeps an in-memory tree of projects, each read from a project folder's project.xml into project,
 * folder, page and image items, along with per-project skins and database connections. loadProject
 * parses the XML into nodes, and saveProject walks a project's subtree back into project.xml and
 * records the file's write time. needReload compares those recorded times with the disk. Paths are
 * rebuilt by climbing parent links: getDiskPath gives backslash disk paths, getPath gives slash
 * project paths, and getItem resolves URLs downward. SolutionDesign mirrors the tree onto a
 * WinForms TreeView, keeps expansion state as a T/F string and imports image files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Xml;

using JalvaLia;

namespace Solution{
    public class Solution{
        /// <summary>
        /// The direct children are project items in load order; reloadProject keeps a reloaded
        /// project at its old index.
        /// </summary>
        public Tree<Item> projects=new Tree<Item>(); //向projects中增加Item。
        public string name="";
        public string filename="";
        public string note="";
        /// <summary>
        /// newProject and generateProjectName append a folder name directly to this value, so it
        /// has to end with a separator.
        /// </summary>
        public string path=""; //项目文件存放处的磁盘路径。

        #region "项目树管理：新建 加载 重新加载 保存"
        //新建项目，将创建projectFilePathName所对应的项目文件。
        public string newProject(){
            // Returns "" on success, otherwise a message.
            if(Directory.Exists(path)==false)
                return "无法创建新项目，目录不存在："+path;
            // The name is the first free "projectN"; for example, with project1 loaded and a
            // project2 folder already on disk, project3 is used.
            string projectFolderPath=path+generateProjectName()+"\\";

            //创建项目文件夹。
            Directory.CreateDirectory(projectFolderPath);

            //创建project.xml文件。
            string projectFilePathName=projectFolderPath+"project.xml";

            //如果文件存在，则文件先删除。
            if(File.Exists(projectFilePathName))
                File.Delete(projectFilePathName);
            
            //生成project.xml。
            XmlDocument xDoc=new XmlDocument();
            // A minimal file with an empty projectItems list; the name element is added and given
            // a default name when loadProject reads the file.
            XmlNode xRoot=xDoc.AppendChild(xDoc.CreateElement("EBProj"));
            XmlNode xProjectItems=xRoot.AppendChild(xDoc.CreateElement("projectItems"));
            ConfigFileXml.appendAttr(xDoc,xProjectItems,"count","0");
            xDoc.Save(projectFilePathName);

            // The new project is appended last; its load result is not passed on, so this method
            // reports "" even if that load fails.
            loadProject(projectFolderPath);

            return "";
        }

        //重新加载项目。
        public string reloadProject(int projectIndex){
            if(projectIndex<0 || projectIndex>=projects.children.Count)
                return "序号超出范围";
			Tree<Item> item=projects.children[projectIndex];
			projects.children.RemoveAt(projectIndex); //先删除原项目条目。

			// loadProject adds its project item as its first step, so even when it returns an
			// error message the last child is the newly built item; the old subtree is discarded.
			string s=loadProject(item.value.projectPath); //再增加项目条目。
			item=projects.children[projects.children.Count-1];
			// The reloaded project is appended at the end by loadProject, so it is moved back
			// into its old index; the other projects keep their order.
			projects.children.RemoveAt(projects.children.Count-1);
			projects.children.Insert(projectIndex,item);
			
			return s;
        }

        //加载项目。
        public string loadProject(string projectPath){

            // The trailing backslash lets every later concatenation such as
            // projectPath+"project.xml" form a valid path.
            projectPath=StringFunc.addRearChar(projectPath,'\\');

        	// The item joins the tree before the file is read; if a later step returns early, it
        	// stays with enabled false.
        	Tree<Item> projectItem=projects.add(new Item());
            projectItem.value.type=Item.ITEM_TYPE_PROJECT;
            projectItem.value.projectFolderName=FileOperation.getFolderName(projectPath);
			projectItem.value.projectPath=projectPath;

            // Skins are read from the project's skins subfolder, and each load gets a fresh
            // connection list.
            projectItem.value.skin=new Etc.Skin();
            projectItem.value.skin.loadDir(projectItem.value.projectPath+"skins\\");

            projectItem.value.dbConnection=new ScriptEngine.DBConnection();
			ScriptEngine.DBConnection dbc=projectItem.value.dbConnection;

    		XmlDocument xDoc=new XmlDocument();

            try{
	            xDoc.Load(projectPath+"project.xml");
            }
            catch(Exception){
            	// On this return projectFilePathName stays empty; an empty path makes the FileInfo
            	// constructor throw, so needReload then reports true.
            	return "project.xml文件不存在";
            }

			//根据文件是否存在，加载后创建配置配置树。
            Tree<Item> configItem=projectItem.add(new Item());
            configItem.value.type=Item.ITEM_TYPE_PROJECTFILE;
            configItem.value.filename="project.xml";

            // Creating the element first lets the next SelectSingleNode find it even in files
            // written by newProject.
            ConfigFileXml.create(xDoc,"/EBProj/projectName");
            XmlNode projectName=xDoc.SelectSingleNode("/EBProj/projectName");
            projectItem.value.projectName=ConfigFileXml.readString(projectName,"");
            if(projectItem.value.projectName==""){
                projectItem.value.projectName="新建项目";
            }

            XmlNode projectItems=xDoc.SelectSingleNode("/EBProj/projectItems");
            // Only "page" and "image" elements are used, and entries without a pathname attribute
            // are skipped; projectName is reused here to hold each entry.
            for(int i=0;i<projectItems.ChildNodes.Count;i++){
                projectName=projectItems.ChildNodes[i];
                if(projectName.Name.Equals("page")){
					//如果有节点。
	                XmlNode pathNameNode=projectName.Attributes.GetNamedItem("pathname");
	                if(pathNameNode==null){continue;}

	                //取得文件路径名及页面别名。
                    string pathName=pathNameNode.Value;
	                // createPath reuses folders already in the tree. For pathname "/a/b", folders
	                // a and b are found or added, and the page.xml item goes under b.
	                Tree<Item> folderItem=createPath(projectItem,pathName);
					//folderItem这时就是这个页面文件的folder file。

	                //向文件夹中增加page.xml配置文件。
                    Tree<Item> pageXmlItem=folderItem.add(new Item());
                    pageXmlItem.value.type=Item.ITEM_TYPE_PAGE;
                    pageXmlItem.value.filename="page.xml";
	                // The alias belongs to the folder, not the page item; saveProject reads it
	                // back through the page's parent.
	                pathNameNode=projectName.Attributes.GetNamedItem("alias");
	                if(pathNameNode!=null){
		                folderItem.value.folderAlias=pathNameNode.Value;
	                }
                }
                else if(projectName.Name.Equals("image")){
					//如果有节点。
	                XmlNode pathNameNode=projectName.Attributes.GetNamedItem("pathname");
	                if(pathNameNode==null){continue;}

	                //取得文件路径名及页面别名。
                    string pathName=pathNameNode.Value;
	                // Here pathname includes the file name. For "/img/logo.png", createPath makes
	                // folder img and a node for logo.png, and that last node is turned into the
	                // image item.
	                Tree<Item> folderItem=createPath(projectItem,pathName);
					
					folderItem.value.type=Item.ITEM_TYPE_IMAGE;
					folderItem.value.filename=FileOperation.extractFileName(pathName);
                }
            }

			//读取数据库连接设置。
			dbc.items.Clear();
			ScriptEngine.DBConnection.Item i3;
			XmlNodeList nodes=xDoc.SelectNodes("/EBProj/dbConnections/connection");
			for(int i=0;i<nodes.Count;i++){
				projectName=nodes[i];
				projectName=projectName.Attributes.GetNamedItem("name");
				if(projectName==null){continue;}

				i3=new ScriptEngine.DBConnection.Item();
				i3.name=projectName.Value;
				dbc.items.Add(i3);

                projectName=nodes[i].SelectSingleNode("connectionString");
                if(projectName!=null){
                    i3.connectionString=ConfigFileXml.readString(projectName,"");
				}
			}

			// This path and the write time below are what needReload checks later.
			projectItem.value.projectFilePathName=projectPath+"project.xml";
            FileInfo f;
            try{
            	f=new FileInfo(projectItem.value.projectFilePathName);
            }
            catch{
            	return "无法获取项目文件信息";
            }
            projectItem.value.projectLastModifyTime=f.LastWriteTime;

            // Set only when every step succeeded; Pub.loadProject counts projects by this flag.
            projectItem.value.enabled=true;
            return "";
        }

        //保存project到文件。
        public string saveProject(Tree<Item> project){
            // Only project items can be saved, because the paths and connection list come from the
            // project item's fields.
            if(project.value.type!=Solution.Item.ITEM_TYPE_PROJECT)
                return "project元素无效";
            Tree<Item> item;

            item=project.getFirst();

			//保存project.xml文件。
            string projectFilePathName=project.value.projectPath+"project.xml";

			XmlDocument xDoc=new XmlDocument();
			XmlNode xRoot=xDoc.AppendChild(xDoc.CreateElement("EBProj"));
			XmlNode xProjectName=xRoot.AppendChild(xDoc.CreateElement("projectName")); //创建输出根结点。
            // Written as the other texts are, escaped or in CDATA, so any name reads back as it is.
            xProjectName.InnerXml=ConfigFileXml.getDDataTextAuto(item.value.projectName);

    		XmlNode xProjectItems=xRoot.AppendChild(xDoc.CreateElement("projectItems"));

            XmlNode xs,xs3;
            int projectItemsCount=0;
			project.getFirst();
            // Pages are written with their folder path, since getPath skips non-folder items. A
            // page under folders a/b gives pathname "/a/b" with b's alias. An image adds its file
            // name, giving "/img/logo.png", which is the form loadProject reads back.
            while((item=project.getNext())!=null){
                if(item.value.type==Item.ITEM_TYPE_PAGE){
                    xs=xProjectItems.AppendChild(xDoc.CreateElement("page"));
                    ConfigFileXml.appendAttr(xDoc,xs,"pathname",getPath(item));
                    ConfigFileXml.appendAttr(xDoc,xs,"alias",item.parent.value.folderAlias);
                    projectItemsCount++;
                }
                else if(item.value.type==Item.ITEM_TYPE_IMAGE){
                    xs=xProjectItems.AppendChild(xDoc.CreateElement("image"));
                    ConfigFileXml.appendAttr(xDoc,xs,"pathname",getPath(item)+'/'+item.value.filename);
                    projectItemsCount++;
                }
            }
			// The count attribute is added after the loop, once the number of written entries is
			// known.
			ConfigFileXml.appendAttr(xDoc,xProjectItems,"count",projectItemsCount.ToString());

			//输出数据库连接配置。
			xProjectItems=xRoot.AppendChild(xDoc.CreateElement("dbConnections")); //创建结合结点。
			// Each connection becomes a name attribute plus a connectionString child, matching
			// what loadProject reads.
			ConfigFileXml.appendAttr(xDoc,xProjectItems,"count",project.value.dbConnection.items.Count.ToString());
			for(int i=0;i<project.value.dbConnection.items.Count;i++){
				xs=xProjectItems.AppendChild(xDoc.CreateElement("connection"));
				ConfigFileXml.appendAttr(xDoc,xs,"name",project.value.dbConnection.items[i].name);

				xs3=xs.AppendChild(xDoc.CreateElement("connectionString"));
				xs3.InnerXml=ConfigFileXml.getDDataTextAuto(project.value.dbConnection.items[i].connectionString);
			}

			//如果文件存在，则文件先删除。
			if(File.Exists(projectFilePathName))
				File.Delete(projectFilePathName);
			xDoc.Save(projectFilePathName);

            FileInfo f;
            try{
	            f=new FileInfo(project.value.projectFilePathName);
            }
            catch{
            	return "无法获取项目文件信息";
            }
            // Storing the new write time keeps needReload from treating this save as an outside
            // change.
            project.value.projectLastModifyTime=f.LastWriteTime;

            return ""; //返回成功代码。
        }

        //判断是否需要重新加载项目，
        //如果任何一个项目文件的最后修改时间发生了变化，返回true需要重新加载，否则返回false。
        public bool needReload(){
			FileInfo f;

            // Only projects already in the tree are checked; a new project folder on disk is not
            // detected here.
            for(int ii=0;ii<projects.children.Count;ii++){
                try{
	                f=new FileInfo(projects.children[ii].value.projectFilePathName);
                }
                catch{
                	//如果项目文件无法访问，则需要重新加载。
                	return true;
                }

				// A deleted file still yields a FileInfo whose LastWriteTime no longer matches, so
				// that case also returns true.
				if(f.LastWriteTime!=projects.children[ii].value.projectLastModifyTime)
                    return true;
            }
            return false;
        }
        #endregion

        #region "工具"
        //从当前结点向上找到project并返回。
        public static Tree<Item> getProject(Tree<Item> item){
        	// Climbs parent links from the given item; returns the item itself if it is a project,
        	// or null when no ancestor is one.
        	while(true){
		        if(item.value.type==Item.ITEM_TYPE_PROJECT){
		        	return item;
		        }
				item=item.parent;
				if(item==null){return null;}
			}
        }

		//新建页面，不会创建物理文件夹。
        public Tree<Item> newPage(Tree<Item> item){
	        // Returns null when the item is not a folder or when the folder already has a page.
	        if(item.value.type!=Item.ITEM_TYPE_FOLDER)
	        	return null;

	        //page.xml只能在目录中唯一。
	        for(int i=0;i<item.children.Count;i++){
	        	if(item.children[i].value.type==Item.ITEM_TYPE_PAGE){
	        		return null;
	        	}
	        }

			// addFirst places the page item ahead of the folder's other children. The folder's
			// directory has to exist already, because nothing here creates it.
			item=item.addFirst(new Item());
            item.value.type=Item.ITEM_TYPE_PAGE;
            item.value.filename="page.xml";

			//如果文件存在，则文件先删除。
            string diskPath=getDiskPath(item);
            string filename=diskPath+"page.xml";
			if(File.Exists(filename))
				File.Delete(filename);

			// The new page.xml holds empty controls and sqlResultSet lists, each with a count of
			// 0.
			XmlDocument xDoc=new XmlDocument();
			XmlNode xRoot=xDoc.AppendChild(xDoc.CreateElement("page")); //创建输出根结点。
			XmlNode xControls=xRoot.AppendChild(xDoc.CreateElement("controls")); //创建结合结点。
	        ConfigFileXml.appendAttr(xDoc,xControls,"count","0");
    		XmlNode xResultSet=xRoot.AppendChild(xDoc.CreateElement("sqlResultSet"));
	        ConfigFileXml.appendAttr(xDoc,xResultSet,"count","0");
	        
	        // After page.xml is written, the owning project is saved so project.xml lists the new
	        // page.
	        xDoc.Save(filename);
	        //保存项目文件。
			saveProject(getProject(item));

			return item;
        }

        //返回错误信息字符串。
        public string scanFolder(Tree<Item> rootItem, Tree<Item> item){
        	// Returns one line per added item; rootItem is used only to shorten the paths in those
        	// lines. Nothing is written to project.xml here.
        	System.Text.StringBuilder msg=new System.Text.StringBuilder();

            if(item.value.type!=Item.ITEM_TYPE_FOLDER && item.value.type!=Item.ITEM_TYPE_PROJECT)
            	return "不是目录无法扫描\n";

            string diskPath=getDiskPath(item);
            string rootDiskPath=getDiskPath(rootItem);

            DirectoryInfo m=new DirectoryInfo(diskPath);
            if(m==null)
            	return "不是目录无法扫描\n";

			//根据目录扫描项目结点。
            FileSystemInfo[] ms=m.GetFileSystemInfos();
            for(int i=0;i<ms.Length;i++){
                int j;
                FileInfo f=ms[i] as FileInfo;

                // Plain files become image items. thumbs.db, page.xml and project.xml are skipped,
                // as is any name matching an existing image child, ignoring case.
                if(f!=null){
	                //这里可以做一些文件特殊处理。
                    if(FileOperation.extractFileName(f.FullName).ToLower().Equals("thumbs.db"))
                        continue;
                    if(FileOperation.extractFileName(f.FullName).ToLower().Equals("page.xml"))
                        continue;
                    if(FileOperation.extractFileName(f.FullName).ToLower().Equals("project.xml"))
                        continue;
                    //判断项目下面有没有列出文件。
                    for(j=0;j<item.children.Count;j++){
                    	if(item.children[j].value.type!=Item.ITEM_TYPE_IMAGE){continue;}
                        if(item.children[j].value.filename.ToLower().Equals(FileOperation.extractFileName(f.FullName).ToLower())){
                            break;
                        }
                    }
                    // j reaches Count only when the search loop found no match.
                    if(j<item.children.Count)
                        continue; //如果在目录中已经找到，则跳过。

                    //文件不存在于项目根结点下，需要增加到项目中。
                    Tree<Item> treeItem=item.add(new Item());
                    treeItem.value.type=Item.ITEM_TYPE_IMAGE;
                    treeItem.value.filename=FileOperation.extractFileName(FileOperation.extractFileName(f.FullName));

                    // The path is shown relative to the root's disk path: root "C:\p\" and file
                    // "C:\p\a\x.png" give "a\x.png".
                    msg.Append("增加资源文件："+f.FullName.Substring(rootDiskPath.Length,f.FullName.Length-rootDiskPath.Length)+"\n");
                    continue;
                }

                //非文件名，即文件夹。
                DirectoryInfo d=ms[i] as DirectoryInfo;

                //文件夹中没有page.xml配置文件，则不进行扫描。
                if(!File.Exists(d.FullName+"\\page.xml")){
                	continue;
                }

                //判断项目下面有没有列出文件夹。
                for(j=0;j<item.children.Count;j++){
                	// Folder names are compared ignoring case, and only against folder children.
                	if(item.children[j].value.type!=Item.ITEM_TYPE_FOLDER){continue;}
                    if(item.children[j].value.folderName.ToLower().Equals(FileOperation.extractFileName(d.FullName).ToLower())){
                        break;
                    }
                }
                // A folder already in the tree is scanned recursively for new files and
                // subfolders.
                if(j<item.children.Count){
                    //版本1.2.1新增循环扫描子目录。
                    msg.Append(scanFolder(rootItem,item.children[j]));
                    continue; //如果在目录中已经找到，则跳过。
                }

                //有文件夹不存在，需要增加到项目中。
				Tree<Item> folderItem=item.add(new Item());
				folderItem.value.type=Item.ITEM_TYPE_FOLDER;
				folderItem.value.folderName=FileOperation.extractFileName(d.FullName);

				Tree<Item> pageXmlItem=folderItem.addFirst(new Item());
				pageXmlItem.value.type=Item.ITEM_TYPE_PAGE;
				pageXmlItem.value.filename="page.xml";

                msg.Append("增加页面："+d.FullName.Substring(rootDiskPath.Length,d.FullName.Length-rootDiskPath.Length)+"\n");

                // Scanning the current folder again reaches the new folder through the
                // known-folder branch, so its contents are scanned too. Entries added by that pass
                // are found as existing when this loop goes on.
                msg.Append(scanFolder(rootItem,folderItem.parent));
            }

            return msg.ToString();
        }

        //产生一个唯一的项目名。
        private string generateProjectName(){
            // Counts up from 1 until "projectN" is neither a loaded project's folder name nor a
            // directory under path.
            int i=1;
            while(true){
                string pn="project"+i;
                int j;
                for(j=0;j<projects.children.Count;j++){
                    if(projects.children[j].value.projectFolderName==pn){
                        break;
                    }
                }
                if(j<projects.children.Count){
                    i++;
                    continue;
                }
                if(Directory.Exists(path+pn)){
                    i++;
                    continue;
                }
                return pn;
            }
        }

        #region "系统附加文件结点管理"
        //返回的tree就是新建的文件夹条目。
        public Tree<Item> newFolder(Tree<Item> item, string folderName=""){
	        // This is taken before climbing, but getDiskPath already skips page and file items, so
	        // it matches the folder or project reached below.
	        string diskPath=getDiskPath(item);

			//如果当前结点不是目录或项目，则结点移到上级目录。
	        while(true){
		        if(item.value.type==Item.ITEM_TYPE_FOLDER){break;}
		        if(item.value.type==Item.ITEM_TYPE_PROJECT){break;}
				item=item.parent;
				// Returns null when no folder or project ancestor exists.
				if(item==null){return item;} //防止子元素都是项目文件。
			}

			// Generated names are checked only against the tree; the disk check below returns null
			// on a clash without adding a node.
			if(folderName.Length<=0){
		        folderName=generateFolderName(item);
			}

			//目录已存在则不创建。
			if(Directory.Exists(diskPath+folderName)){
				return null;
			}

			try{
				Directory.CreateDirectory(diskPath+folderName);
			}
			catch{
				return null;
			}

			// The node is added only after the directory exists. project.xml is not saved, and
			// saveProject writes no entries for empty folders anyway.
			item=item.add(new Item());//新的结点。
            item.value.type=Item.ITEM_TYPE_FOLDER;
            item.value.folderName=folderName;
            return item;
        }

        /// <summary>
        /// Only folder items are accepted.
        /// </summary>
        public bool deleteFolder(Tree<Item> item){
        	if(item.value.type!=Item.ITEM_TYPE_FOLDER){
        		return false;
        	}

        	string diskPath=getDiskPath(item);

        	// The folder is removed from the tree only, and no files are deleted. saveProject then
        	// rewrites project.xml without the folder's pages and images.
        	item.parent.children.Remove(item);
        	saveProject(getProject(item.parent));

        	return true;
        }

        //产生一个唯一的文件夹名。
        private string generateFolderName(Tree<Item> item){
            // Returns the first "新的页面N" from 1 upward that no folder child uses, ignoring case;
            // the disk is not checked.
            int i=1;
            while(true){
                string fn="新的页面"+i;
                int j;
                for(j=0;j<item.children.Count;j++){
                 	if(item.children[j].value.type!=Item.ITEM_TYPE_FOLDER){continue;}
                    if(item.children[j].value.folderName.ToUpper()==fn.ToUpper()){
                        break;
                    }
                }
                if(j<item.children.Count){
                    i++;
                    continue;
                }
                return fn;
            }
        }

        //从项目或文件夹中取得文件夹。
        private Tree<Item> getFolder(Tree<Item> project,string folderName){
            // Returns the first folder child whose name matches ignoring case, or null.
            for(int i=0;i<project.children.Count;i++){
                if(project.children[i].value.type!=Item.ITEM_TYPE_FOLDER){continue;}
                if(project.children[i].value.folderName.ToUpper()==folderName.ToUpper()){
                    return project.children[i];
                }
            }
            return null;
        }

		//通过文件路径名创建虚拟文件夹。
        public Tree<Item> createPath(Tree<Item> project,string path){
            // Leading and trailing slashes are dropped before splitting, so "/a/b/" gives segments
            // a and b. An empty path yields one empty segment, so a folder with an empty name is
            // found or added.
            path=StringFunc.deleteFrontChar(path,'/');
            path=StringFunc.deleteRearChar(path,'/');
            Tree<Item> item=project;
            string[] ss=path.Split('/');
            int i;
            for(i=0;i<ss.Length;i++){
                if(getFolder(item,ss[i])!=null){
                    item=getFolder(item,ss[i]);
                }
                else{
                    item=item.add(new Item());
                    item.value.type=Item.ITEM_TYPE_FOLDER;
                    item.value.folderName=ss[i];
                }
            }

            return item;
        }
        #endregion

        #region "项目树文件夹结点磁盘文件操作处理"
        //通过级联结点（从ITEM_TYPE_FOLDER到ITEM_TYPE_PROJECT）串联字符串。
        public static string getDiskPath(Tree<Item> item){
            // Folder names are prepended while climbing, and the project's path is put in front.
            // With project path "C:\p\" and folders a then b, a page under b gives "C:\p\a\b\".
            string s="";
            while(true){
	            if(item.value.type==Item.ITEM_TYPE_PROJECT){
	                return item.value.projectPath+s;
	            }
	            else if(item.value.type==Item.ITEM_TYPE_FOLDER){
	                s=item.value.folderName+"\\"+s;
	            }
				item=item.parent;
				// With no project ancestor, the relative part alone, such as "a\b\", is returned.
				if(item==null){break;} //防止子元素都是项目文件。
            }
            return s;
        }

        //通过级联结点（从ITEM_TYPE_FOLDER到ITEM_TYPE_PROJECT）串联字符串。
        public static string getPath(Tree<Item> item){
            // For folders a then b this gives "/a/b"; the project itself gives "". The form has a
            // leading slash and no trailing one.
            string s="";
            while(true){
	            if(item.value.type==Item.ITEM_TYPE_PROJECT){
	                return s;
	            }
	            else if(item.value.type==Item.ITEM_TYPE_FOLDER){
	                s="/"+item.value.folderName+s; //中间路径间隔符为“/”，这是根据具体事件情景实现的。
	            }
				item=item.parent;
				if(item==null){break;} //防止子元素都是项目文件。
            }
            return s;
        }
        #endregion

        #endregion

        #region "数据操作"
        //确定项目是否在可用的项目中。
        public bool projectExists(string projectPath){
            // The comparison ignores case but not form: loadProject stores paths with a trailing
            // backslash, so "C:\p" does not match "C:\p\".
            for(int i=0;i<projects.children.Count;i++){
                if(projects.children[i].value.projectPath.ToUpper()==projectPath.ToUpper())
                    return true;
            }
            return false;
        }

        //存放树结点的取得子树结点。
        public static Tree<Item> getItem(Tree<Item> projects,string path){
            // Each URL segment is matched, ignoring case, against the child's project folder name,
            // file name or folder name, depending on the child's type. "/proj1/a/b" walks to
            // project proj1, then folder a, then b, and Pub's getPage then looks for a page child
            // under b.
            Tree<Item> item=projects;
            path=StringFunc.deleteFrontChar(path,'/');
            path=StringFunc.deleteRearChar(path,'/');
            string[] ss=path.Split('/');
            int i,j;
            string str;
            for(i=0;i<ss.Length;i++){
                ss[i]=ss[i].ToUpper();
                for(j=0;j<item.children.Count;j++){
                    if(item.children[j].value.type==Item.ITEM_TYPE_PROJECT){
                        str=item.children[j].value.projectFolderName;
                    }
                    else if(item.children[j].value.type==Item.ITEM_TYPE_PAGE){
                        str=item.children[j].value.filename;
                    }
                    else if(item.children[j].value.type==Item.ITEM_TYPE_IMAGE){
                        str=item.children[j].value.filename;
                    }
                    else{
                        str=item.children[j].value.folderName;
                    }
                    str=str.ToUpper();
                    if(ss[i].Equals(str)){
                        item=item.children[j];
                        // Setting j to -1 marks that the segment was found; any segment left
                        // unmatched makes the whole lookup return null.
                        j=-1;
                        break;
                    }
                }
                if(j>=0){
                    return null;
                }
            }
            return item;
        }
        #endregion

        #region "类"
        /// <summary>
        /// One class serves every node kind, and type decides which fields are used: project fields
        /// for projects, folderName and folderAlias for folders, filename for pages, images and
        /// project.xml.
        /// </summary>
        public class Item{
            public const int ITEM_TYPE_PROJECT=10;
            public const int ITEM_TYPE_FOLDER=20;
            public const int ITEM_TYPE_PROJECTFILE=30;
            public const int ITEM_TYPE_PAGE=40;
            public const int ITEM_TYPE_IMAGE=50;

            public int type=ITEM_TYPE_PROJECT;
            public bool enabled=false; //是否可用（已加载）。

            public string projectName="";
            public string projectFolderName="";
            public string projectPath="";
            public string projectFilePathName="";
            /// <summary>
            /// Replaced by the file's real write time when a load or save succeeds.
            /// </summary>
            public DateTime projectLastModifyTime=DateTime.Now;
            
            public ScriptEngine.DBConnection dbConnection=null;

            public string folderName="";
            public string folderAlias="";

            public string filename="";

            public Page page=null;
            public Etc.Skin skin=null;

            /// <summary>
            /// Builds the label shown in the TreeView: "name(folder)" for projects, and a folder
            /// shows its alias in brackets when it has one.
            /// </summary>
            public override string ToString(){
            	string s="";
                switch(type){
                    case ITEM_TYPE_PROJECT:
                        s=projectName+"("+projectFolderName+")";
                    break;
                    case ITEM_TYPE_FOLDER:
                        if(folderAlias.Length>0){
                            s=folderName+"("+folderAlias+")";
                        }
                        else
                            s=folderName;
                    break;
                    case ITEM_TYPE_PROJECTFILE:
                        s=filename;
                    break;
                    case ITEM_TYPE_PAGE:
                        s=filename;
                    break;
                    case ITEM_TYPE_IMAGE:
                        s=filename;
                    break;
                    default:
                        s="非法类型代码："+type;
                    break;
                }
                return s;
            }

            /// <summary>
            /// Set to the TreeNode bound during the latest refreshDisplay and cleared at its start.
            /// </summary>
            public object displayTreeNode=null;
        }
        #endregion
    }

    //设计专用的解决方案类。
    public class SolutionDesign:Solution{
    	/// <summary>
    	/// Remembered from the last call that passed a TreeView, so refreshDisplay(null) redraws
    	/// the same control. In simple mode only project and folder items get nodes.
    	/// </summary>
    	private System.Windows.Forms.TreeView treeView=null;

    	//判断是精简模式还是完全模式显示项目树。
    	public bool simpleMode=false;
    	
        //恢复树的展开状态
        public string treeViewExpandStatus="";
        #region "显示解决方案树"
        //刷新显示解决方案：将解决方案树的变化展示在treeView控件上。
        //每次变化，首先更新result和projects中的内容，然后调用refreshDisplay()
        //会递归从projects树上的每个项目的子结点中去查找对应的子树。
        //如果没有就在对应树上增加对应结点，如果对应结点存在则不动。
        //对于找到的结点参考找到的树结点信息应用。
        //对于剩余的没有被更新的树结点，说明项目树在最后一次刷新后有更新，则应在树上删掉。
        public void refreshDisplay(System.Windows.Forms.TreeView treeView,string refreshMode=""){
        	// With no control given and none remembered, nothing is drawn.
        	if(treeView!=null){
        		this.treeView=treeView;
        	}
            else{
            	if(this.treeView==null){return;}
            	treeView=this.treeView;
            }

            int icon;
            System.Windows.Forms.TreeNode tn;
            System.Windows.Forms.TreeNodeCollection children;
            Tree<Item> item;
            
            //先将所有的project和页面子树的displayTreeNode清成null，以清除上次记录；
            //前者是为了应对project部分的变化，后者是为了应对page部分的变化。
            item=projects.getFirst();
            // Clearing first means an item has a node only if this pass binds one.
            while(item!=null){
                if(item.value!=null){
                    item.value.displayTreeNode=null;
                }
                item=projects.getNext();
            }

            System.Text.StringBuilder s=new System.Text.StringBuilder();

            //Mono的TreeView在折叠的结点下删除子结点时，从隐藏的结点起重算行位置，后面的结点就画错了行；
            //在BeginUpdate和EndUpdate之间改动，EndUpdate时整棵树重算一次。
            treeView.BeginUpdate();
            item=projects.getFirst();
            int sub1=0;
            // The root maps to the control's top-level nodes. Other items are used only if they
            // received a TreeNode earlier in this pass, so items hidden in simple mode are skipped
            // and their children get no nodes either.
            while(item!=null){
	            if(item==projects){
	            	children=treeView.Nodes;
	            }
	            else{
            		if(item.value.displayTreeNode==null){
	            		item=projects.getNext();
	            		continue;
	            	}
		            children=(item.value.displayTreeNode as System.Windows.Forms.TreeNode).Nodes;
	            }

                int sub2=0;
                for(int sub3=0;sub3<item.children.Count;sub3++){
                	if(simpleMode && item.children[sub3].value.type!=Solution.Item.ITEM_TYPE_PROJECT && item.children[sub3].value.type!=Solution.Item.ITEM_TYPE_FOLDER)
                		continue;

					// Existing TreeNodes are reused by position, and new ones are added only when
					// there are too few.
					if(sub2>=children.Count){
	        			tn=new System.Windows.Forms.TreeNode();
	            		children.Add(tn);
	        		}
	        		else{
	        			tn=children[sub2];
	        		}

                    //最近新增的判断。
					if(refreshMode.Equals("load")){
						// sub1 numbers visible nodes across the whole tree; its character in the
						// stored string decides the state, "T" expanding and anything else
						// collapsing.
						string s2=StringFunc.copy(treeViewExpandStatus,sub1,1);
                		if(s2.Equals("T")){
                			tn.Expand();
                		}
                		else{
                			tn.Collapse();
                		}
					}
					else if(refreshMode.Equals("save")){
						// In save mode, each visible node appends "T" or "F" in the same order
						// that load mode reads them.
						if(tn.IsExpanded){
                			s.Append("T");
						}
						else
							s.Append("F");
					}

                    sub2++;
                    sub1++;

    						// Tag holds the Tree<Item> node, linking the TreeNode back to its
    						// item.
    						item.children[sub3].value.displayTreeNode=tn;

                            tn.Tag=item.children[sub3];

							if(!tn.Text.Equals(item.children[sub3].value.ToString()))
								tn.Text=item.children[sub3].value.ToString();

                            // Icon indexes: project 0, page 1, folder 2, project file 3, image 4,
                            // any other type 1.
                            if(item.children[sub3].value==null){
                                icon=0;
                            }
							else if(item.children[sub3].value.type==Item.ITEM_TYPE_FOLDER){
								icon=2;
							}
							else if(item.children[sub3].value.type==Item.ITEM_TYPE_PAGE){
								icon=1;
							}
							else if(item.children[sub3].value.type==Item.ITEM_TYPE_PROJECT){
								icon=0;
							}
                            else if(item.children[sub3].value.type==Item.ITEM_TYPE_PROJECTFILE){
                                icon=3;
                            }
                            else if(item.children[sub3].value.type==Item.ITEM_TYPE_IMAGE){
                                icon=4;
                            }
                            else{
                                icon=1;
                            }

							// Values are assigned only when they differ, so unchanged nodes are
							// left as they are.
							if(tn.ImageIndex!=icon)
								tn.ImageIndex=icon;

							if(tn.SelectedImageIndex!=tn.ImageIndex)
								tn.SelectedImageIndex=tn.ImageIndex;
                }
	            // Extra nodes are removed from the end. For example, three TreeNodes with two
	            // visible children lose the third.
	            while(children.Count>sub2){
	                children.RemoveAt(children.Count-1);
	            }
	            item=projects.getNext();

				// Reassigned after each item; the value left after the loop holds the whole tree's
				// states.
				if(refreshMode.Equals("save")){
					treeViewExpandStatus=s.ToString();
				}
            }
            treeView.EndUpdate();

			return;
        }
        #endregion

        #region "导入图像"
		//向页面中加入图像文件；这一动作可能会影响所在目录与整个项目的变化。
		//返回成功或失败（文件不存在的情况）
		public bool addImage(string imageFilename,Page page){
				// Returns false only when the source file does not exist.
				if(!File.Exists(imageFilename))
					return false;
					
				string thisFilename=FileOperation.extractFileName(imageFilename);
				
				//检查要导入的图像文件是否在项目目录中。
				string srcPath=Solution.getDiskPath(page.projectItem);
				// getDiskPath of the page item gives its folder's path, so the image lands beside
				// page.xml.
				string destPath=srcPath+thisFilename;
				
				// The copy is skipped when the source is already that file, ignoring case;
				// otherwise an existing file of the same name is overwritten.
				if(destPath.ToUpper()!=imageFilename.ToUpper()){
					//把文件复制到页面目录中。
					File.Copy(imageFilename,destPath,true);
				}

				//在当前页面条目的父结点（或者直接就是项目文件树结点）下建立文件条目。
				for(int i=0;i<page.projectItem.parent.children.Count;i++){
					// If the folder already lists an image with this name, the method returns true
					// without saving or redrawing.
					if(page.projectItem.parent.children[i].value.type!=Solution.Item.ITEM_TYPE_IMAGE){continue;}
					if(
						page.projectItem.parent.children[i].value.filename.ToUpper()==
						thisFilename.ToUpper()){
						return true;
					}
				}
				
				Tree<Solution.Item> treeNode;
				// The new image item goes under the page's folder, then the project is saved and
				// the remembered TreeView redrawn.
				treeNode=page.projectItem.parent.add(new Solution.Item());
				treeNode.value.filename=thisFilename;
				treeNode.value.type=Solution.Item.ITEM_TYPE_IMAGE;

				//将属性修改更新到项目文件中。
				saveProject(Solution.getProject(treeNode));

				//更新树形目录。
				refreshDisplay(null);

				return true;
		}
        #endregion


    }
}
