/*
 * Holds process-wide static state: a disk log, a control prototype, a design-time solution slot
 * and the web runtime engine. loadProject fills the engine by building a new Solution from every
 * subfolder of the configured projectPath that holds project.xml, then swaps it in under a lock on
 * the engine. EEngine.getPage resolves a URL against that solution's tree, so it finds pages only
 * after loadProject has run.
 */
using System.Windows.Forms;

namespace Etc{
	public class Pub{

		public static NormeNia.BraverixDiskLog log=new NormeNia.BraverixDiskLog();
		public static Solution.ControlPrototype controlPrototype=new Solution.ControlPrototype();
		public static Solution.SolutionDesign solutionDesign=null;

        private static bool initialized=false;

		public static void init(){
			if(initialized) return;

			initialized=true;
		}

		//网页运行时（ee.aspx）的项目
		public static EEngine eEngine=new EEngine();

		/// <summary>
		/// 载入Web.config的projectPath（相对网站目录或绝对路径）文件夹下的项目，每个含project.xml的子文件夹是一个项目；
		/// 还没有项目或者needReload()说项目文件变了才重新载入。返回载入成功的项目数，0表示失败。
		/// </summary>
		public static int loadProject(){
			lock(eEngine){
				// Reload happens when no projects are loaded or when any loaded project.xml has a
				// changed write time; a failed load leaves an empty tree, so the next call tries
				// again.
				if(eEngine.solution.projects.children.Count==0 || eEngine.solution.needReload()){
					Solution.Solution solution=new Solution.Solution();
					try{
						string path=System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,System.Configuration.ConfigurationManager.AppSettings["projectPath"]);
						foreach(string dir in System.IO.Directory.GetDirectories(path)){
							if(System.IO.File.Exists(System.IO.Path.Combine(dir,"project.xml"))) solution.loadProject(dir);
						}
					}
					catch(System.Exception e){
						log.writeWarning("无法载入项目,error="+e.Message);
					}
					// The new solution is assigned even after an exception, holding whatever
					// projects loaded before it.
					eEngine.solution=solution;
				}
				int count=0;
				// Only projects whose load reached its end are enabled, so a folder with an
				// unreadable project.xml is not counted.
				for(int i=0;i<eEngine.solution.projects.children.Count;i++){
					if(eEngine.solution.projects.children[i].value.enabled) count++;
				}
				return count;
			}
		}

		/// <summary>
		/// 网页运行时的项目树及按url取页面
		/// </summary>
		public class EEngine{
			public Solution.Solution solution=new Solution.Solution();

			/// <summary>
			/// url为/项目文件夹/页面路径；返回载入了该页面page.xml的新页面，找不到返回null。
			/// </summary>
			public Solution.PageWeb getPage(string url){
				JalvaLia.Tree<Solution.Solution.Item> item=Solution.Solution.getItem(solution.projects,url);
				if(item==null) return null;
				for(int i=0;i<item.children.Count;i++){
					if(item.children[i].value.type!=Solution.Solution.Item.ITEM_TYPE_PAGE) continue;
					Solution.PageWeb page=new Solution.PageWeb();
					page.projectItem=item.children[i];
					// loadFromFile returns an error text; any non-empty text makes the lookup give
					// null.
					if(page.loadFromFile(Solution.Solution.getDiskPath(item.children[i])+"page.xml").Length>0) return null;
					return page;
				}
				return null;
			}
		}
	}
}
