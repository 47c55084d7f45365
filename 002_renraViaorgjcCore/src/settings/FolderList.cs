/*
 * Keeps an ordered list of mail folders without duplicates, with an optional default entry, and
 * writes and reads it as a binary setting. Names in a saved setting that the session cannot
 * resolve are kept as GhostFolder entries, so they survive the next save. GhostFolder entries are
 * left out of GetActiveFolders and are never returned as the default. The default is stored as an
 * index, so removing folders can shift it or make it invalid.
 */
using System.IO;
using System.Collections;
using _veltavo.org.util;								   
using _veltavo.org.messaging;
namespace renraVia.org.jcCore.settings {

	public class FolderList:System.ICloneable {
		

		private ArrayList _folders;
		/// <summary>
		/// Index into _folders; -1 means no default.
		/// </summary>
		private int _default=-1;

		internal FolderList(IList folders) {
			// The given list becomes the store itself rather than a copy, so it must be an
			// ArrayList.
			this._folders=(ArrayList) folders;
		}

		public FolderList() {
			this._folders=new ArrayList();
		}

		public Folder Default{
			get{ 
				// An index out of range, such as 3 with three folders, yields null instead of
				// throwing.
				if( _default<0 || _default+1 > _folders.Count)
					return null;
				if (_folders[_default] is GhostFolder)
					return null;
				else
					return (Folder)this._folders[_default];
			}

			set{
				// A folder not in the list gives -1, which clears the default.
				this._default=_folders.IndexOf(value);
			}
		}


		public object Clone(){
			FolderList list=new FolderList();
			list._default=this._default;
			// The copy is shallow: the list is new, but the Folder objects are shared with the
			// original.
			list._folders=(ArrayList)this._folders.Clone();
			return list;
		}


		public void setDefault(int index){
			this._default=index;
		}

		public void addFolderList(FolderList list){
			foreach(Folder f in list._folders){
				this.addFolder(f);
			}
		}


		public void addFolder(Folder folder){
			// Null folders and folders that Contains already finds are skipped.
			if (folder!=null && ! this.contains(folder))
				_folders.Add(folder);
	
		}

		public void removeFolder(Folder folder){
			this._folders.Remove(folder);
		}
		
		public void removeFolder(string folder){
			// Removes whichever stored entry Equals a GhostFolder with that name.
			this.removeFolder( new GhostFolder(folder));
		}
		
		public void clear(){
			_folders.Clear();
		}

	
		
		public bool contains(Folder f){
			return _folders.Contains(f);
		}
		

		/// <summary>
		/// Layout: default index, then count, then each FullName, in the order create reads them.
		/// </summary>
		public void writeSetting( BinaryWriter bw){
			
			bw.Write(this._default);
			bw.Write(this._folders.Count);
			foreach(Folder f in this._folders){
				bw.Write(f.FullName);
			}
		}


		public IList GetFolders(){
			return this._folders;
		}

		public IList GetActiveFolders(){
			ArrayList all = new ArrayList(  );
			foreach(Folder f in this._folders){
				if( f as GhostFolder ==null ){
					all.Add(f);
				}
			}
			return all;
		}
		
		public bool valid( ){
			
			if (this._folders.Count==0){
				return false;
			}else{
				return true;
			}
				
			}
		
		

		public static FolderList create( BinaryReader br, Session session){
			
			FolderList list =new FolderList();
			
			try{
				list.setDefault(br.ReadInt32());
				
				int folders=br.ReadInt32();
				
				for(int i=0;i<folders;i++){

					string s=br.ReadString();

					Logger.log("DEBUG bevore loaded "+s);
					Folder f =session[s];

					if ( f==null){
						// Names the session cannot resolve become placeholders, so the default
						// index read above still points at the right position.
						f = new GhostFolder(s);
					}
					Logger.log("loaded "+f);
					if (f!=null){
						list.addFolder(f);
					}
				}
				
				return list;
			}catch (System.Exception e){
				Logger.log("Exception in load Folder List " + e);
				throw e;
			}	
		}

		public override string ToString(){
			
			string ret = "";
			foreach(Folder f in this._folders){
				ret=ret + f.FullName+";\n";
			}
			return ret;
		}
		
	
	}
}
