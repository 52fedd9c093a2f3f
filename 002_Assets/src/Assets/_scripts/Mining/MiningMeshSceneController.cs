/*
 * Renders and drives a tile-based mining scene with a detailed world view and a zoomed-out map
 * view, and turns clicks into dig, accelerate, cancel and harvest requests that are broadcast
 * through Messenger. Tile rows from JSON arrays are stored in TileInfoMapping under "row_col"
 * keys, and each tile is linked to a square chunk ("trunk") whose mesh holds one quad per tile,
 * plus a second quad for tiles with a visible ore. Action runs per frame: it keeps the ground
 * strip under the camera and, at most every half second, shows only the chunks in view, redrawing
 * those marked stale by RefreshTile or ShowMap. Dig tools are nested MiningDigToolsInfo objects
 * that run a countdown and call back into the controller to mark their tile dug and remove
 * themselves. Load data first (UpdateData or FillToMappingFromCaches), then call Refresh so chunks
 * are marked stale, tools are built and the camera is focused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using Newtonsoft.Json.Linq;
namespace Game
{
	public class MiningMeshSceneController
	{
		/// <summary>
		/// World view sizes in world units: each tile quad is drawn 0.88 wide and high but tiles
		/// are spaced 0.8 apart, so neighbouring quads overlap by 0.08.
		/// </summary>
		private float tileW = 0.88f;
		private float tileH = 0.88f;
		/// <summary>
		/// Grid pitch of the world view; every row/column to position conversion in this class uses
		/// these rather than tileW and tileH.
		/// </summary>
		private float skipW = 0.8f;
		private float skipH = 0.8f;
		/// <summary>
		/// Tiles per chunk side in the world view; tile (45,130) falls into chunk 45/20 = 2, 130/20
		/// = 6, key "2_6".
		/// </summary>
		private int trunkRow = 20;
		private int trunkCol = 20;

		/// <summary>
		/// Same roles as the world values above but for the map view: 0.18 quads on a 0.16 pitch in
		/// 20 by 20 chunks.
		/// </summary>
		private float mapTileW = 0.18f;
		private float mapTileH = 0.18f;
		private float mapSkipW = 0.16f;
		private float mapSkipH = 0.16f;
		private int mapTrunkRow = 20;
		private int mapTrunkCol = 20;
		
		/**
		 * 行列总数
		 * 
		 */
		private int tileRow = 310;
		/// <summary>
		/// Grid bounds; ShowMiningDigTools clamps rows to 0..309 and columns to 0..19999, and the
		/// constructor sizes the camera range collider from them.
		/// </summary>
		private int tileCol = 20000;
		private float paddingTop = 4.2f;
		private float paddingLeft = 0f;
		private float paddingRight = 0f;
		private float paddingBottom = 0f;
		/// <summary>
		/// Largest row index among tiles whose TileType is -1; reset by UpdateData and raised by
		/// each tile update, and reported one-based by callChangeMiningInfo.
		/// </summary>
		public int Deptdeepest = 0;

		private GameObject worldObj;
		private GameObject mapObj;
		private GameObject worldTilesObj;
		private GameObject mapTilesObj;
		private GameObject miningRangeObj;
		private GameObject miningMapRangeObj;
		private GameObject miningTopBgObj;

		private GameObject miningMainCameraObj;
		private GameObject miningMapCameraObj;
		private Camera miningMainCamera;
		private Camera miningMapCamera;

		private GameObject landlinesObj;
		/// <summary>
		/// Keyed "row_col"; shared by reference with the caller of FillToMappingFromCaches, which
		/// hands in its own dictionary.
		/// </summary>
		public Dictionary<string, MiningMeshSceneOreTile> TileInfoMapping;
		private Dictionary<string,MiningMeshSceneOreIcon> oreIconUVList;
		private Dictionary<string,GameObject> trunksMapping;
		private Dictionary<string,GameObject> mapTrunksMapping;
		/// <summary>
		/// Chunk key ("chunkRow_chunkCol") to the tile keys it holds, in the order tiles were
		/// added; drawTrunks walks this list to build the mesh.
		/// </summary>
		private Dictionary<string,List<string>> trunksLinkTileInfoMapping;
		private Dictionary<string,List<string>> mapTrunksLinkTileInfoMapping;
		/// <summary>
		/// Tile key to the effect object spawned for that tile's ore icon, so each tile gets at
		/// most one.
		/// </summary>
		private Dictionary<string,GameObject> sgMapping;
        
		private float startX;
		private float startY;

		private float screenMW;
		private float screenMH;

		/// <summary>
		/// Set on the first frame the camera has jumped a full screen width or more; the next
		/// Action call consumes it and shifts the ground lines.
		/// </summary>
		private bool cameraSkiped;
		private float lastCameraX;

		/// <summary>
		/// landJumpX is the size of the detected jump; cameraStepX first holds the camera x at the
		/// jump and then the further movement on the following frame.
		/// </summary>
		private float landJumpX;
		private float cameraStepX;
		/// <summary>
		/// Visibility checks in Action run at most once per this many seconds of Time.fixedTime;
		/// ResetAllTiles backdates the last check so the next call runs at once.
		/// </summary>
		private const float checkActiveTimeout = 0.5f;
		private float checkActiveDate;
		/// <summary>
		/// Chunks the current camera rectangle covers, rebuilt on each visibility check.
		/// </summary>
		private List<string> thisFrameActiveTrunkIds;
		/// <summary>
		/// Chunks that were switched on and are waiting to be switched off once they leave the
		/// view.
		/// </summary>
		private List<string> lastFrameNotActiveTrunkIds;
		/// <summary>
		/// Chunk key to whether its mesh is current; false means the mesh is rebuilt the next time
		/// the chunk becomes visible. The second dictionary does the same for map chunks.
		/// </summary>
		private Dictionary<string, bool> trunksRefreshedMapping;
		private Dictionary<string, bool> trunksMapRefreshedMapping;

		private MiningMeshMain miningMeshMain;
		private MiningMeshMapMain miningMeshMapMain;
		private int focusI;
		private int focusJ;

		private JArray miningDigToolsData;
		/// <summary>
		/// Tile key of a dig tool to the tile rows revealed when that dig finishes; held until the
		/// tool is removed and then applied and drawn.
		/// </summary>
		private Dictionary<string,JArray> addTileListData;
		private Dictionary<string,MiningDigToolsInfo> miningDigTools;
		private int maxLineCount;
		/// <summary>
		/// Tiles with Type 2, a non-negative TileType and OreType 100, gathered in load order for
		/// LoopEventNodes.
		/// </summary>
		private List<Node> eventNodes;
		private int currentEventNodeIndex;
		private int digToolIndex;

		/// <summary>
		/// Callback signatures handed to each MiningDigToolsInfo so it can change its tile and
		/// remove itself without holding the controller.
		/// </summary>
		private delegate void updateTileDataDg(int i,int j, short tileType,short oreType,short type);
		private delegate void HideMiningDigToolsDg(int x0, int y0);
		/// <summary>
		/// Finds the scene objects by name, so they must exist and be unique when this runs. It
		/// measures the visible area, sizes the range collider, and loads the ore icon atlas table
		/// from the OreIcons mapping.
		/// </summary>
		public MiningMeshSceneController()
		{
			worldObj = GameObject.Find("World");
			mapObj = GameObject.Find("Map");

			worldTilesObj = GameObject.Find("WorldTiles");
			mapTilesObj = GameObject.Find("MapTiles");
			miningRangeObj = GameObject.Find("MiningRange");
			miningMapRangeObj = GameObject.Find("MiningMapRange");

			miningTopBgObj = GameObject.Find("mining_top_bg");

			miningMainCameraObj = GameObject.Find("MiningMainCamera");
			miningMainCamera = miningMainCameraObj.GetComponent<Camera>();
			miningMapCameraObj = GameObject.Find("MiningMapCamera");
			miningMapCamera = miningMapCameraObj.GetComponent<Camera>();

			landlinesObj = GameObject.Find("landlines");
			
			// Visible area in world units from the orthographic size and screen aspect:
			// orthographicSize 4.5 on 1920x1080 gives screenMH 9 and screenMW 16.
			float h = miningMainCamera.orthographicSize*2;
			screenMW = Screen.width/(float)Screen.height*h;
			screenMH = h;


		
			cameraSkiped = false;
			
			lastCameraX = miningMainCameraObj.transform.localPosition.x;

			landJumpX = 0;
			cameraStepX = 0;

			// Screen size in tiles; with screenMW 16 and skipW 0.8 this is 20 columns.
			float camW = screenMW/skipW;
			float camH = h/skipH;
			miningRangeObj.transform.localPosition = new Vector3(camW*0.5f*skipW-paddingLeft, -camH*0.5f*skipH+paddingTop, 0);
			// From here on the reference x used for jump detection is the range object's x, not
			// the camera's.
			lastCameraX = miningRangeObj.transform.localPosition.x;
			BoxCollider boc = miningRangeObj.GetComponent<BoxCollider>();
			// The collider spans the whole grid minus one screen per axis and starts half a screen
			// in from the top left, giving the area a screen-centred view can cover:
			// (20000-20)*0.8 = 15984 wide for a 16-unit screen.
			float colW = (tileCol-camW)*skipW+paddingLeft+paddingRight;
			float colH = (tileRow-camH)*skipH+paddingTop+paddingBottom;
			boc.center = new Vector3(colW*0.5f,-colH*0.5f,0);
			boc.size=new Vector3(colW,colH,10);

			TileInfoMapping = new Dictionary<string, MiningMeshSceneOreTile>();
			trunksMapping = new Dictionary<string, GameObject>();
			mapTrunksMapping = new Dictionary<string, GameObject>();
			trunksLinkTileInfoMapping = new Dictionary<string, List<string>>();
			mapTrunksLinkTileInfoMapping = new Dictionary<string, List<string>>();
			startX = 0;
			// Vertical offset of 0.08 that is added to each chunk's y in updateTrunks.
			startY = tileH-skipH;
			oreIconUVList = new Dictionary<string, MiningMeshSceneOreIcon>();
			Texture t = Resources.Load<Texture>("Ores/ores");
			XmlNode xn = Mapping.GetMapping(Mapping.XmlFile.OreIcons, "ores");
			// Each child of the "ores" node becomes an icon entry keyed by its id; drawTrunks
			// looks these up by TileType and OreType text and needs ids "-1" and "7" as fallbacks.
			foreach(XmlNode subNode in xn.ChildNodes){
				oreIconUVList.Add(subNode.Attributes["id"].Value, new MiningMeshSceneOreIcon(subNode.Attributes["id"].Value,subNode.Attributes["effectId"].Value,int.Parse(subNode.Attributes["materialXIndex"].Value),int.Parse(subNode.Attributes["materialYIndex"].Value),88,88,t.width,t.height));
			} 
			
			sgMapping = new Dictionary<string, GameObject>();
			ResetAllTiles();

			thisFrameActiveTrunkIds = new List<string>();
			lastFrameNotActiveTrunkIds = new List<string>();
			trunksRefreshedMapping = new Dictionary<string, bool>();
			trunksMapRefreshedMapping = new Dictionary<string, bool>();

			miningMeshMain = miningMainCameraObj.GetComponent<MiningMeshMain>();
			miningMeshMapMain = miningMapCameraObj.GetComponent<MiningMeshMapMain>();
			
			miningDigTools = new Dictionary<string, MiningDigToolsInfo>();
			addTileListData = new Dictionary<string, JArray>();
			eventNodes = new List<Node>();
			currentEventNodeIndex = 0;
		}
		
		/// <summary>
		/// Call once per frame. The first block only runs in the world view; the second, time-gated
		/// block picks the world or map set of chunks depending on which root is active.
		/// </summary>
		public void Action(){
			if(worldObj.activeSelf==true){
				//移动地图
				//地面 
				Vector3 p1 = miningTopBgObj.transform.localPosition;
				float camX = miningMainCameraObj.transform.localPosition.x;
				miningTopBgObj.transform.localPosition = new Vector3(camX, p1.y, p1.z);
				// Second frame of a jump: cameraStepX becomes (camera x at the jump minus the
				// current x). Example: last 0, jump to 20 with a 16-wide screen gives landJumpX 20
				// and cameraStepX 20; if the camera is at 21 on the next call, the lines move by
				// 20 + (20 - 21) = 19.
				if(cameraSkiped){
					cameraSkiped = false;
					Vector3 p = landlinesObj.transform.localPosition;
					cameraStepX -= camX;
					landlinesObj.transform.localPosition = new Vector3(p.x+landJumpX+cameraStepX, p.y , p.z);
				}else{
					// A jump is a move of at least one screen width from lastCameraX, which is
					// only updated here, so slow scrolling never triggers it.
					if(Mathf.Abs(lastCameraX - camX)/screenMW>=1){
						cameraSkiped = true;
						landJumpX = camX - lastCameraX;
						lastCameraX = camX;
						cameraStepX = camX;
					}
				}
			}
			
			
			float currentTime = Time.fixedTime;
			
			// Visibility pass; ResetAllTiles makes the next call enter this block without waiting.
			if(currentTime - checkActiveDate >= checkActiveTimeout){
				checkActiveDate = currentTime;
				//检查摄像机视野内显示的tile
				int trunkR;
				int trunkC;
				float skipWidth;
				float skipHeight;
				Vector3 currentCameraPosition;
				Dictionary<string,GameObject> currentMapping;
				int offset = 0;
				bool isMap;
				if(worldObj.activeSelf==true){
					trunkR = trunkRow;
					trunkC = trunkCol;
					skipWidth = skipW;
					skipHeight = skipH;
					currentCameraPosition = miningMainCameraObj.transform.localPosition;
					currentMapping = trunksMapping;
					isMap = false;
				}else{
					trunkR = mapTrunkRow;
					trunkC = mapTrunkCol;
					skipWidth = mapSkipW;
					skipHeight = mapSkipH;
					currentCameraPosition = miningMapCameraObj.transform.localPosition;
					currentMapping = mapTrunksMapping;
					isMap = true;
				}
				
				// Top left of the view in grid space with y flipped to grow downward, since tiles
				// lie at negative world y: camera (20,-10) with a 16x9 screen gives (12, 5.5).
				Vector2 cameraTL = new Vector2(currentCameraPosition.x-screenMW*0.5f,-(currentCameraPosition.y+screenMH*0.5f));
				thisFrameActiveTrunkIds.Clear();
				// Chunk index range covered by the view, with the top clamped to 0; for x 12..28
				// and 16-unit chunks, left is 0 and right is 1. offset stays 0, so no margin is
				// added.
				int top=(int)(cameraTL.y/(trunkR*skipHeight))-offset;
				top = top<0?0:top;
				int bottom=(int)((cameraTL.y+screenMH)/(trunkR*skipHeight))+offset;
				int left=(int)(cameraTL.x/(trunkC*skipWidth))-offset;
				int right=(int)((cameraTL.x+screenMW)/(trunkC*skipWidth))+offset;
				for(int i=top;i<=bottom;i++){
					for(int j=left;j<=right;j++){
						thisFrameActiveTrunkIds.Add(i+"_"+j);
					}
				}
				bool found;
				//隐藏镜头外
				string key;
				// Walks backward so RemoveAt keeps the remaining indices valid. found ends true
				// only when the key does not appear in this pass's list and that list has entries;
				// such chunks are switched off and dropped from the list.
				for(int i = lastFrameNotActiveTrunkIds.Count-1;i>=0;i--){
					key = lastFrameNotActiveTrunkIds[i];
					found = false;
					foreach(string activeKey in thisFrameActiveTrunkIds){
						if(activeKey==key){
							found = false;
							break;
						}else{
							found = true;
						}
					}
					if(found){
						if(currentMapping.ContainsKey(key) && currentMapping[key].activeSelf){
							currentMapping[key].SetActive(false);
						}
						lastFrameNotActiveTrunkIds.RemoveAt(i);
					}
				}
				
				//显示镜头里
				foreach(string activeTrunk in thisFrameActiveTrunkIds){
					// Only chunks that already exist are switched on; chunk keys with no tiles are
					// ignored.
					if(currentMapping.ContainsKey(activeTrunk)){
						if(currentMapping[activeTrunk].activeSelf==false){
							currentMapping[activeTrunk].SetActive(true);
							// A world chunk is redrawn only on the pass it turns visible and only
							// if RefreshTile marked it stale; chunks added after the last
							// RefreshTile have no entry and keep whatever mesh they have.
							if(isMap==false){
								if(trunksRefreshedMapping.ContainsKey(activeTrunk) && trunksRefreshedMapping[activeTrunk]==false){
									drawTrunks(activeTrunk);
									trunksRefreshedMapping[activeTrunk] = true;
								}
							}else{
								if(trunksMapRefreshedMapping[activeTrunk]==false){
									drawMapTrunk(activeTrunk);
									trunksMapRefreshedMapping[activeTrunk] = true;
								}
							}
							//加入镜头外待隐藏list
							if(!lastFrameNotActiveTrunkIds.Contains(activeTrunk)){
								// Remembered so a later pass can switch it off when it leaves the
								// view.
								lastFrameNotActiveTrunkIds.Add(activeTrunk);
							}
						}
					}
				}
			}
			
		}

		/// <summary>
		/// Array layout: [0] dig tool rows, [1] tile rows, [2] focus column, [3] focus row. Resets
		/// the depth and event list before rebuilding all tiles; Refresh must follow to draw them.
		/// </summary>
		public void UpdateData(JArray data, int iMaxLineCount){
			miningDigToolsData = (JArray)data[0];
			JArray tilesDada = (JArray)data[1];
			maxLineCount = iMaxLineCount;
			focusI = (int)data[3];
			focusJ = (int)data[2];
			eventNodes.Clear();
			Deptdeepest = 0;
			UpdateTileData(tilesDada);
		}
		/// <summary>
		/// Order matters: chunks are marked stale and the camera refocused, tools are rebuilt from
		/// miningDigToolsData, the world view is restored, then the HUD info is sent.
		/// </summary>
		public void Refresh(){
			RefreshTile();
			ClearMiningDigTools();
			RefreshMiningDigTools();
			HideMap();
			callChangeMiningInfo();
		}
		/// <summary>
		/// Rebuilds tiles from stored rows without touching dig tool data or Deptdeepest;
		/// Deptdeepest can only rise during the rebuild.
		/// </summary>
		public void UpdateTilesDataFromCache(JArray tilesData){
			eventNodes.Clear();
			UpdateTileData(tilesData);
		}
		/// <summary>
		/// Layout here is shorter than in UpdateData: [0] tool rows, [1] focus column, [2] focus
		/// row.
		/// </summary>
		public void UpdateDigQueueData(JArray data, int iMaxLineCount){
			miningDigToolsData = (JArray)data[0];
			maxLineCount = iMaxLineCount;
			focusI = (int)data[2];
			focusJ = (int)data[1];
		}

		/// <summary>
		/// Adopts the given dictionary and depth as they are and recreates world chunk objects and
		/// tile lists from the tiles' stored chunk indices; meshes are built later through
		/// RefreshTile and Action.
		/// </summary>
		public void FillToMappingFromCaches(Dictionary<string, MiningMeshSceneOreTile> tileInfoMapping, int deptdeepest){
			TileInfoMapping = tileInfoMapping;
			Deptdeepest = deptdeepest;

			trunksMapping.Clear();
			trunksLinkTileInfoMapping.Clear();
			foreach(Transform child in worldTilesObj.transform) {
				if(child.name.IndexOf("trunk")>=0){
					GameObject.Destroy(child.gameObject);
				}
			}
			foreach(MiningMeshSceneOreTile tile in TileInfoMapping.Values){
				updateTrunks(tile.Id, tile.TrunkI, tile.TrunkJ);
			}
			
		}

		/// <summary>
		/// Full reload: clears tiles and chunks, destroys chunk objects (Unity removes them at the
		/// end of the frame), then adds rows in ascending order of element [3], the TileType.
		/// </summary>
		public void UpdateTileData(JArray data){
			var sortedData = data.OrderBy(n=>(int)n[3]);
			TileInfoMapping.Clear();
			trunksMapping.Clear();
			trunksLinkTileInfoMapping.Clear();
			foreach(Transform child in worldTilesObj.transform) {
				if(child.name.IndexOf("trunk")>=0){
					GameObject.Destroy(child.gameObject);
				}
			}
			foreach(JArray d in sortedData){
				updateTileData(d);
			}
		}
		/// <summary>
		/// Row layout: [0] column, [1] row, [2] Type, [3] TileType, [4] OreType. A new key creates
		/// the tile and links it to its chunk; an existing key only has its three values replaced.
		/// Neither case redraws the mesh.
		/// </summary>
		private void updateTileData(JArray data){
			
			JArray tileData = data;
			if(tileData!=null){
				// Keys are "row_col", so the row element [1] comes first.
				string key = tileData[1] + "_" + tileData[0];
				int i = (int)tileData[1];
				int j = (int)tileData[0];
				short type = (short)tileData[2];
				short tileType = (short)tileData[3];
				short oreType = (short)tileData[4];
				if(!TileInfoMapping.ContainsKey(key)){
					int trunkI = i/trunkRow;
					int trunkJ = j/trunkCol;
					MiningMeshSceneOreTile tileInfo = new MiningMeshSceneOreTile(key,i,j,type,tileType,oreType,trunkI,trunkJ);
					TileInfoMapping.Add(key, tileInfo);
					updateTrunks(key,trunkI,trunkJ);
				}else{
					TileInfoMapping[key].TileType = tileType;
					TileInfoMapping[key].OreType = oreType;
					TileInfoMapping[key].Type = type;
				}
				int index = TileInfoMapping[key].I;
				// Depth only counts tiles that are now TileType -1; updating a tile to another
				// type never lowers Deptdeepest.
				if(TileInfoMapping[key].TileType==-1 && Deptdeepest<index){
					Deptdeepest = index;
				}
				// Event tiles are added on every call that matches, so one tile updated twice
				// appears twice in the list.
				if(type==2 && tileType>=0 && oreType==100 ){
					eventNodes.Add(new Node(i,j));
				}
				
				
			}
		}
		/// <summary>
		/// Creates the chunk object on the first tile of a chunk and appends later tile keys. New
		/// chunks start inactive so Action decides when they show.
		/// </summary>
		private void updateTrunks(string id, int trunkI, int trunkJ){
			string trunkKey = trunkI + "_" + trunkJ;
			if(!trunksLinkTileInfoMapping.ContainsKey(trunkKey)){
				GameObject trunkObj = Statics.GetPrefabClone("Ores/Prefabs/miningTileMesh");
				trunkObj.transform.parent = worldTilesObj.transform;
				
				// Chunk origin is its bottom-left corner: chunk "2_6" sits at x = 6*16 = 96 and y
				// = -(0.08 + 3*16) = -48.08.
				trunkObj.transform.localPosition = new Vector3(startX + trunkJ*(trunkCol*skipW),-(startY + (trunkI+1)*(trunkRow*skipH)),0);
				trunkObj.name = "trunk" + trunkKey;
				trunkObj.SetActive(false);
				trunksMapping.Add(trunkKey,trunkObj);
				trunksLinkTileInfoMapping.Add(trunkKey, new List<string>(new string[]{id}));
			}else{
				trunksLinkTileInfoMapping[trunkKey].Add(id);
			}
		}
		/// <summary>
		/// Values below -1 mean "keep the current value", so a call with (-1,-2,-2) marks the tile
		/// dug and keeps its ore and type. The chunk is redrawn immediately.
		/// </summary>
		private void updateTileData(int i,int j, short tileType,short oreType,short type){
			string key = i + "_" + j;
			MiningMeshSceneOreTile tileInfo = TileInfoMapping[key];
			if(tileInfo!=null){
				if(tileType>=-1) tileInfo.TileType = tileType;
				if(oreType>=-1) tileInfo.OreType = oreType;
				if(type>=-1) tileInfo.Type = type;
				int index = tileInfo.I;
				if(tileInfo.TileType==-1 && Deptdeepest<index){
					Deptdeepest = index;
				}
				drawTrunks(tileInfo.TrunkI+"_"+tileInfo.TrunkJ);
			}
		}

		/// <summary>
		/// Marks every known world chunk stale, then refocuses; Focus also resets the visibility
		/// timer so stale chunks in view are redrawn on the next Action.
		/// </summary>
		public void RefreshTile(){
			foreach(string trunkKey in trunksLinkTileInfoMapping.Keys){
				if(!trunksRefreshedMapping.ContainsKey(trunkKey)){
					trunksRefreshedMapping.Add(trunkKey,false);
				}else{
					trunksRefreshedMapping[trunkKey]=false;
				}
			}
			Focus();
		}

		/// <summary>
		/// With dig tools present, each call focuses the next one in dictionary order and wraps:
		/// with 3 tools and digToolIndex 2 the third is chosen and the index becomes 0. Without
		/// tools it uses the stored focus cell.
		/// </summary>
		public void Focus(){
			if(miningDigTools.Count>0){
				int i = 0;
				foreach(MiningDigToolsInfo digInfo in miningDigTools.Values){
					// i counts entries, so the first entry whose position reaches digToolIndex is
					// chosen.
					if(i++>=digToolIndex){
						Focus(digInfo.I,digInfo.J);
						digToolIndex ++;
						digToolIndex%=miningDigTools.Count;
						break;
					}
				}
			}else{
				Focus(focusI,focusJ);
			}
		}
		/// <summary>
		/// Stops camera movement before focusing on the cell centre, keeping the camera's z.
		/// </summary>
		public void Focus(int i, int j){
			miningMeshMain.StopMove();
			miningMeshMain.Focus(ChangeRCToPosition(i,j,miningMainCameraObj.transform.localPosition.z));
			ResetAllTiles();
		}
		/// <summary>
		/// Builds a new mesh for one world chunk from its linked tiles; missing chunk objects or
		/// lists are skipped and tile keys not in TileInfoMapping are left out.
		/// </summary>
		private void drawTrunks(string key){
			if(trunksLinkTileInfoMapping.ContainsKey(key) && trunksMapping.ContainsKey(key)){
				string[] trunkKeys = key.Split(new char[]{'_'});
				int trunkI = int.Parse(trunkKeys[0]);
				int trunkJ = int.Parse(trunkKeys[1]);
				List<string> tileKeys = trunksLinkTileInfoMapping[key];
				MeshFilter trunkMesh = trunksMapping[key].GetComponent<MeshFilter>();
				Mesh rockMeshInfo = new Mesh ();
				
				List<Vector3> vs = new List<Vector3>();
				List<Vector2> uvs = new List<Vector2>();
				List<int> ts = new List<int>();
				MiningMeshSceneOreTile tileInfo;
				int tileI;
				int tileJ;
				int m = 0;
				int offset = 0;
				float x;
				float y;
				MiningMeshSceneOreIcon oreTypeIcon;
				MiningMeshSceneOreIcon oreType;
				foreach(string tileKey in tileKeys){
					if(TileInfoMapping.ContainsKey(tileKey)){
						tileInfo = TileInfoMapping[tileKey];
						// Position inside the chunk: tile (45,130) in chunk "2_6" is local row 5,
						// column 10, giving x 8 and y (20-5)*0.8-0.8 = 11.2, so its top edge lands
						// at world y -36.0 = -(45*0.8).
						tileI = tileInfo.I - trunkI*trunkRow;
						tileJ = tileInfo.J - trunkJ*trunkCol;

						x = tileJ*skipW;
						y = (trunkRow-tileI)*skipH-skipH;
						
						// Quad corners in order bottom-left, bottom-right, top-left, top-right;
						// the index pattern below relies on this order.
						vs.Add(new Vector3(x, y,0));
						vs.Add(new Vector3(x + tileW, y, 0));
						vs.Add(new Vector3(x, y + tileH, 0));
						vs.Add(new Vector3(x + tileW, y + tileH, 0));
						// Base quad uses the icon for the TileType, or the "-1" icon when there is
						// none.
						if(oreIconUVList.ContainsKey(tileInfo.TileType.ToString())){
							oreType = oreIconUVList[tileInfo.TileType.ToString()];
						}else{
							oreType = oreIconUVList["-1"];
						}
						foreach(Vector2 vv in oreType.UVList){
							uvs.Add(new Vector2(vv.x,vv.y));
						}
						// Each quad owns four vertices, so its indices start at m*4; (0,3,1) and
						// (2,3,0) split it into two triangles along the diagonal.
						offset = m*4;
						ts.Add(offset + 0);
						ts.Add(offset + 3);
						ts.Add(offset + 1);
						ts.Add(offset + 2);
						ts.Add(offset + 3);
						ts.Add(offset + 0);
						m++;

						//删除fk动画
						if(tileInfo.OreType==-1){
							// A tile whose OreType turned -1 loses its effect object, found by the
							// "sg"+key name.
							GameObject existedSg = GameObject.Find("sg"+tileKey);
							if(existedSg!=null){
								GameObject.Destroy(existedSg);
							}
						}
						// OreType 5 and above adds a second quad at the same spot with the ore
						// icon, falling back to icon "7"; m counts quads, not tiles.
						if(tileInfo.OreType>=5){//显示矿石
							vs.Add(new Vector3(x, y,0));
							vs.Add(new Vector3(x + tileW, y, 0));
							vs.Add(new Vector3(x, y + tileH, 0));
							vs.Add(new Vector3(x + tileW, y + tileH, 0));
							if(oreIconUVList.ContainsKey(tileInfo.OreType.ToString())){
								oreTypeIcon = oreIconUVList[tileInfo.OreType.ToString()];
							}else{
								oreTypeIcon = oreIconUVList["7"];
							}
							foreach(Vector2 vv in oreTypeIcon.UVList){
								uvs.Add(new Vector2(vv.x,vv.y));
							}
							// The two effect ids named here spawn a prefab from the Animations
							// folder at the tile centre, parented to the chunk, once per tile key.
							switch(oreTypeIcon.EffectId){
							case "fksg":{
								if(!sgMapping.ContainsKey(tileKey)){
									GameObject sgObj = Statics.GetPrefabClone("Animations/"+oreTypeIcon.EffectId+"/"+oreTypeIcon.EffectId);
									sgObj.name="sg"+tileKey;
									sgObj.transform.parent = trunksMapping[key].transform;
									sgObj.transform.localPosition = new Vector3(x + tileW*0.5f,y + tileH*0.5f,0);
									sgMapping.Add(tileKey, sgObj);
								}
								break;
							}
							case "kmsg":{
								if(!sgMapping.ContainsKey(tileKey)){
									GameObject sgObj = Statics.GetPrefabClone("Animations/"+oreTypeIcon.EffectId+"/"+oreTypeIcon.EffectId);
									sgObj.name="sg"+tileKey;
									sgObj.transform.parent = trunksMapping[key].transform;
									sgObj.transform.localPosition = new Vector3(x + tileW*0.5f,y + tileH*0.5f,0);
									sgMapping.Add(tileKey, sgObj);
								}
								break;
							}
							default:break;
							}
							offset = m*4;
							ts.Add(offset + 0);
							ts.Add(offset + 3);
							ts.Add(offset + 1);
							ts.Add(offset + 2);
							ts.Add(offset + 3);
							ts.Add(offset + 0);
							m++;
						}
					}
				}
				rockMeshInfo.vertices = vs.ToArray();
				rockMeshInfo.uv = uvs.ToArray();
				rockMeshInfo.triangles = ts.ToArray();
				// A fresh Mesh replaces the chunk's shared mesh on each call.
				trunkMesh.sharedMesh =rockMeshInfo;
				
				
            }
		}
		
		/// <summary>
		/// Switches to the map view and builds map chunks and markers from all tiles. Optional i
		/// and j pick the focus cell; negative values fall back to the last dig tool or the stored
		/// focus. The extents start inverted so the first tile sets them.
		/// </summary>
		public void ShowMap(int i=-1, int j=-1){
			miningMeshMain.StopMove();
			miningMeshMapMain.StopMove();
			worldObj.SetActive(false);
			mapObj.SetActive(true);
			
			thisFrameActiveTrunkIds.Clear();
			lastFrameNotActiveTrunkIds.Clear();
			
			int trunkI;
			int trunkJ;
			string tileKey;
			string trunkKey;
			GameObject trunkObj;
			int _minI = tileRow;
			int _maxI = 0;
			int _minJ = tileCol;
			int _maxJ = 0;
			foreach(MiningMeshSceneOreTile tile in TileInfoMapping.Values){
				if(tile.I<_minI){
					_minI = tile.I;
				}
				if(tile.I>_maxI){
					_maxI = tile.I;
				}
				if(tile.J<_minJ){
					_minJ = tile.J;
				}
				if(tile.J>_maxJ){
					_maxJ = tile.J;
				}
				tileKey = tile.I+"_"+tile.J;
				trunkI = tile.I/mapTrunkRow;
				trunkJ = tile.J/mapTrunkCol;
				trunkKey = trunkI + "_" + trunkJ;
				// Map chunks are created only for chunk keys not already present; HideMap clears
				// these, so each ShowMap after a HideMap rebuilds them.
				if(!mapTrunksLinkTileInfoMapping.ContainsKey(trunkKey)){
					trunkObj = Statics.GetPrefabClone("Ores/Prefabs/miningMapTileMesh");
					trunkObj.transform.parent = mapTilesObj.transform;
					trunkObj.transform.localPosition = new Vector3(trunkJ*(mapTrunkCol*mapSkipW),-((trunkI+1)*(mapTrunkRow*mapSkipH)),0);
					trunkObj.name = "mapTrunk" + trunkKey;
					trunkObj.SetActive(false);
					mapTrunksMapping.Add(trunkKey,trunkObj);
					mapTrunksLinkTileInfoMapping.Add(trunkKey, new List<string>(new string[]{tileKey}));
				}else{
					mapTrunksLinkTileInfoMapping[trunkKey].Add(tileKey);
				}

				// Event tiles get an animation at their cell centre: OreType exactly 100 uses one
				// prefab, higher values another.
				if(tile.Type==2 && tile.TileType>=0 && tile.OreType>=100){
					GameObject eventObj;
					if(tile.OreType==100){
						eventObj = Statics.GetPrefabClone("Animations/chddonghua/chddonghua");
					}else{
						eventObj = Statics.GetPrefabClone("Animations/hddonghua/hddonghua");
					}
					eventObj.name = "event_" + tile.I + "_" + tile.J;
					eventObj.transform.parent = mapTilesObj.transform;
					eventObj.transform.localPosition = new Vector3((tile.J+0.5f)*mapSkipW,-((tile.I+0.5f)*mapSkipH),0);
				}
			}

			// When tools exist, each gets a marker and the focus ends on the last one enumerated;
			// otherwise one marker goes to the stored focus cell.
			int focusIndex = focusI;
			int focusEnd = focusJ;
			if(miningDigTools.Count>0){
				int digCount = 0;
				foreach(MiningDigToolsInfo digInfo in miningDigTools.Values){
					GameObject digObj = Statics.GetPrefabClone("Animations/lddonghua/lddonghua");
					digObj.name = "dig" + digCount++;
					digObj.transform.parent = mapTilesObj.transform;
					digObj.transform.localPosition = new Vector3((digInfo.J+0.5f)*mapSkipW,(-digInfo.I-0.5f)*mapSkipH,0);
					focusIndex = digInfo.I;
					focusEnd = digInfo.J;
				}
			}else{
				GameObject digObj = Statics.GetPrefabClone("Animations/lddonghua/lddonghua");
				digObj.name = "dig0";
				digObj.transform.parent = mapTilesObj.transform;
				digObj.transform.localPosition = new Vector3((focusJ+0.5f)*mapSkipW,(-focusI-0.5f)*mapSkipH,0);
			}
			// An explicit i or j of 0 or more overrides the chosen focus row or column
			// independently.
			int fi = i>=0?i:focusIndex;
			int fe = j>=0?j:focusEnd;

			// Every map chunk is marked stale so Action draws it when it first turns visible.
			foreach(string trunkKey2 in mapTrunksLinkTileInfoMapping.Keys){
				if(!trunksMapRefreshedMapping.ContainsKey(trunkKey2)){
					trunksMapRefreshedMapping.Add(trunkKey2,false);
				}else{
					trunksMapRefreshedMapping[trunkKey2]=false;
				}
			}
			miningMeshMapMain.Focus(new Vector3(fe*mapSkipW+mapSkipW*0.5f,-(fi*mapSkipH+mapSkipH*0.5f),miningMapCameraObj.transform.localPosition.z));
			
			// The map range collider is sized from the tile extents rather than the full grid,
			// with a fixed 1.3 unit vertical offset.
			float h = miningMapCamera.orthographicSize*2;
			float camW = screenMW/mapSkipW;
			float camH = h/mapSkipH;
			miningMapRangeObj.transform.localPosition = new Vector3(_minJ*mapSkipW-paddingLeft, -camH*0.5f*mapSkipH + 1.3f, 0);
			BoxCollider boc = miningMapRangeObj.GetComponent<BoxCollider>();
			float colW = (_maxJ-_minJ)*mapSkipW+paddingLeft+paddingRight;
			float colH = ((_maxI-_minI)*mapSkipH+1.3f+paddingBottom)*0.5f + _maxI * 0.4f*mapSkipH;
			boc.center = new Vector3(colW*0.5f,-colH*0.5f,0);
			boc.size=new Vector3(colW,colH,10);

			ResetAllTiles();
		}
		/// <summary>
		/// Same layout as drawTrunks on the map grid, but each tile is one quad showing the whole
		/// texture and ore icons and effects are not added.
		/// </summary>
		private void drawMapTrunk(string key){
			if(mapTrunksLinkTileInfoMapping.ContainsKey(key) && mapTrunksMapping.ContainsKey(key)){
				string[] trunkKeys = key.Split(new char[]{'_'});
				int trunkI = int.Parse(trunkKeys[0]);
				int trunkJ = int.Parse(trunkKeys[1]);
				List<string> tileKeys = mapTrunksLinkTileInfoMapping[key];
				MeshFilter trunkMesh = mapTrunksMapping[key].GetComponent<MeshFilter>();
				Mesh rockMeshInfo = new Mesh ();
				
				
				
				List<Vector3> vs = new List<Vector3>();
				List<Vector2> uvs = new List<Vector2>();
				List<int> ts = new List<int>();
				MiningMeshSceneOreTile tileInfo;
				int tileI;
				int tileJ;
				int m = 0;
				int offset = 0;
				float x;
				float y;
				foreach(string tileKey in tileKeys){
					if(TileInfoMapping.ContainsKey(tileKey)){
						tileInfo = TileInfoMapping[tileKey];
						tileI = tileInfo.I - trunkI*mapTrunkRow;
						tileJ = tileInfo.J - trunkJ*mapTrunkCol;
						
						x = tileJ*mapSkipW;
						y = (mapTrunkRow-tileI)*mapSkipH-mapSkipH;
						
						vs.Add(new Vector3(x, y,0));
						vs.Add(new Vector3(x + mapTileW, y, 0));
						vs.Add(new Vector3(x, y + mapTileH, 0));
						vs.Add(new Vector3(x + mapTileW, y + mapTileH, 0));
						uvs.Add(new Vector2(0, 0));  
						uvs.Add(new Vector2(1, 0));  
						uvs.Add(new Vector2(0, 1));  
						uvs.Add(new Vector2(1, 1));
						
						offset = m*4;
						ts.Add(offset + 0);
						ts.Add(offset + 3);
						ts.Add(offset + 1);
						ts.Add(offset + 2);
						ts.Add(offset + 3);
						ts.Add(offset + 0);
						m++;
						
					}
				}
				rockMeshInfo.vertices = vs.ToArray();
				rockMeshInfo.uv = uvs.ToArray();
				rockMeshInfo.triangles = ts.ToArray();
				trunkMesh.sharedMesh =rockMeshInfo;
				
            }
		}
		
		/// <summary>
		/// Destroys every child of the map tiles root (chunks, event and dig markers) and clears
		/// map chunk lists so ShowMap can rebuild them; the visibility lists are cleared so no map
		/// key is carried into the world view.
		/// </summary>
		public void HideMap(){
			
			foreach(Transform child in mapTilesObj.transform) {
				GameObject.Destroy(child.gameObject);
			}
			
            miningMeshMapMain.StopMove();
			worldObj.SetActive(true);
			mapObj.SetActive(false);
			
			mapTrunksMapping.Clear();
			mapTrunksLinkTileInfoMapping.Clear();
			thisFrameActiveTrunkIds.Clear();
			lastFrameNotActiveTrunkIds.Clear();
			
			Messenger.Broadcast(NotifyTypes.ChangeBackToNormalView);
			ResetAllTiles();
		}
		/// <summary>
		/// Turns a screen point into a grid cell. A ray hitting a collider is treated as a dig tool
		/// button, whose parent is named "miningDigTools_row_col"; a miss goes to CheckDigTools for
		/// the cell.
		/// </summary>
		public void WorldClick(Vector2 point){
			Vector3 currentCameraPosition = miningMainCameraObj.transform.localPosition;
			// Screen y counts from the bottom, so (Screen.height - y) is the distance from the
			// top. For 1920x1080, a 16x9 view and camera (20,-10), the centre pixel gives (20,10),
			// cell row 12, column 25.
			Vector2 cameraTL = new Vector2(currentCameraPosition.x-screenMW*0.5f+(point.x/Screen.width*screenMW),-(currentCameraPosition.y+screenMH*0.5f-(Screen.height-point.y)/Screen.height*screenMH));
			int i = (int)(cameraTL.y/skipH);
			int j = (int)(cameraTL.x/skipW);
			Ray ray   = miningMainCamera.ScreenPointToRay(new Vector3(point.x,point.y,0));   
			RaycastHit hit;  
			if(Physics.Raycast(ray,out hit)){   
				// Parts [1] and [2] of the parent's name are the row and column; a parent name
				// with fewer than three parts is ignored.
				string[] parentName = hit.transform.parent.name.Split(new char[]{'_'});
				if(parentName.Length>=3){
					int x0 = int.Parse(parentName[1]);
					int y0 = int.Parse(parentName[2]);
					switch(hit.transform.name){
					case "tool_btn1":
						CheckAccelerationDig(x0,y0);
						break;
					case "tool_btn2":
						CheckCancelAccelerationDig(x0,y0);
						break;
					case "mining_select":
						CheckHarvestOre(x0,y0);
						break;
					default:break;
					}
				}
			}else{   
				CheckDigTools(i,j);
			}  
		}
		/// <summary>
		/// Only acts in the map view: converts the point with map spacing, returns to the world
		/// view and focuses the pressed cell. It reuses the world screen extents with the map
		/// camera position.
		/// </summary>
		public void LongPress(Vector2 point){
			if(!mapObj.activeSelf) return;
			Vector3 currentCameraPosition = miningMapCameraObj.transform.localPosition;
			Vector2 cameraTL = new Vector2(currentCameraPosition.x-screenMW*0.5f+(point.x/Screen.width*screenMW),-(currentCameraPosition.y+screenMH*0.5f-(Screen.height-point.y)/Screen.height*screenMH));
			
			int i = (int)(cameraTL.y/mapSkipH);
			int j = (int)(cameraTL.x/mapSkipW);
			HideMap();
			Focus(i,j);
		}
		/// <summary>
		/// Cell centre in world space: row 45, column 130 gives (104.4, -36.4, z).
		/// </summary>
		public Vector3 ChangeRCToPosition(int i, int j,float z=0){
			return new Vector3(j*skipW + skipW*0.5f, -(i*skipH+skipH*0.5f),z);
		}
		/// <summary>
		/// Row layout: [0] column, [1] row, [2] remaining seconds, [3] total seconds, [4] icon
		/// type, [5] cost, [6] whether ore is present.
		/// </summary>
		public void RefreshMiningDigTools(){
			if(miningDigToolsData.Count>0){
				for(int i=0;i<miningDigToolsData.Count;i++){
					JArray digData = (JArray)miningDigToolsData[i];
					ShowMiningDigTools((int)digData[1],(int)digData[0],(int)digData[3],(int)digData[2],(short)digData[4],(int)digData[5],(bool)digData[6]);
				}
			}
		}
		/// <summary>
		/// Creates or updates the tool for a cell and makes that cell the focus. Icon type 6 picks
		/// the second icon; any other value picks the first.
		/// </summary>
		public void ShowMiningDigTools(int x0, int y0, int maxSecond, int second, short iconType, int cost, bool hasOre){
			string iconId;
			switch(iconType){
			case 1:
			default:
				iconId = "jiasutubiao1";
				break;
			case 6:
				iconId = "jiasutubiao2";
				break;
			}
			// Clamps the cell into the grid so the key and tool position stay within bounds.
			x0 = x0<0?0:x0;
			x0 = x0>tileRow-1?tileRow-1:x0;
			y0 = y0<0?0:y0;
			y0 = y0>tileCol-1?tileCol-1:y0;
			string key = x0+"_"+y0;
			// A new tool is named before construction because MiningDigToolsInfo finds its
			// children by that name. CheckTimeout runs at once so a tool already at 0 seconds
			// finishes right away; auto harvest is on only when more than one dig line is allowed.
			if(!miningDigTools.ContainsKey(key)){
				GameObject miningDigToolsObj = Statics.GetPrefabClone("Tools/Prefabs/mining_dig_tools");
				miningDigToolsObj.transform.parent = worldTilesObj.transform;
				miningDigToolsObj.name = "miningDigTools_"+key;
				miningDigTools[key] = new MiningDigToolsInfo(x0,y0,miningDigToolsObj,ChangeRCToPosition(x0,y0),maxSecond,second,iconId,cost, hasOre, updateTileData,HideMiningDigTools,maxLineCount>1);
				((MiningDigToolsInfo)miningDigTools[key]).CheckTimeout();
			}else{
				((MiningDigToolsInfo)miningDigTools[key]).SetSecond(maxSecond, second);
				((MiningDigToolsInfo)miningDigTools[key]).setCost(iconId,cost);
			}
			// Each tool shown moves the focus, so after RefreshMiningDigTools the focus is the
			// last row in the list.
			focusI = x0;
			focusJ = y0;
			callChangeMiningInfo();
		}
		/// <summary>
		/// Sends one-based positions: focus column 129 and row 44 become 130 and 45, and depth 0
		/// becomes 1.
		/// </summary>
		private void callChangeMiningInfo(){
			MiningModel mm = new MiningModel();
			
			mm.iPoxX = focusJ+1;
			mm.iPoxY = focusI+1;
			mm.iMaxPoxY = Deptdeepest+1;
			Messenger.Broadcast<MiningModel>(NotifyTypes.ChangeMiningInfo, mm);
		}
		/// <summary>
		/// Removes and destroys the tool for the cell, then applies any tile rows stored for that
		/// dig; nothing happens if no tool exists there.
		/// </summary>
		public void HideMiningDigTools(int x0, int y0){
			string key = x0 + "_" +y0;
			if(miningDigTools.ContainsKey(key)){
				((MiningDigToolsInfo)miningDigTools[key]).Destroy();
				miningDigTools.Remove(key);
				StartAddTileListData(x0,y0);
			}
		}

		/// <summary>
		/// Destroys every tool object and empties the dictionary; stored tile rows in
		/// addTileListData are kept.
		/// </summary>
		public void ClearMiningDigTools(){
			foreach(MiningDigToolsInfo digInfo in miningDigTools.Values){
				digInfo.Destroy();
			}
			miningDigTools.Clear();
		}
		/// <summary>
		/// One dig tool on a cell: its prefab, countdown, cost display and sound. The timer and
		/// sound are keyed by the prefab name and the "row_col" text, so both must be unique per
		/// tool.
		/// </summary>
		private class MiningDigToolsInfo{
			public int I;
			public int J;
			public GameObject Prefab;
			public Vector3 Position;
			public int MaxSecond;
			public int Second;
			public string IconId;
			public int Cost;
			private GameObject toolBtn1;
			private GameObject toolBtn2;
			private GameObject toolItem1;
			private GameObject toolItem2;
			private GameObject textObj;
			private GameObject miningHoe;
			private GameObject iconsParent;
			private GameObject toolCost;

			private updateTileDataDg _updateTileDataCallBack;
			private HideMiningDigToolsDg _hideMiningDigToolsCallBack;

			private bool _hasOre;
			private bool _autoHarvestOre;
			/// <summary>
			/// Child objects are looked up by path under the prefab name, so that name must be set
			/// and unique before this runs. A countdown and looping sound start only when seconds
			/// remain.
			/// </summary>
			public MiningDigToolsInfo(int i,int j, GameObject prefab,Vector3 position, int maxSecond, int second, string iconId, int cost, bool hasOre, updateTileDataDg updateTileDataCallBack, HideMiningDigToolsDg hideMiningDigToolsCallBack, bool autoHarvestOre=false){
				I = i;
				J = j;

				_updateTileDataCallBack = updateTileDataCallBack;
				_hideMiningDigToolsCallBack = hideMiningDigToolsCallBack;

				_hasOre = hasOre;
				
				Prefab = prefab;
				toolBtn1 = GameObject.Find(Prefab.name + "/tool_btn1").gameObject;
				toolBtn2 = GameObject.Find(Prefab.name + "/tool_btn2").gameObject;
				toolItem1 = GameObject.Find(Prefab.name + "/tool_item1").gameObject;
				miningHoe = GameObject.Find(Prefab.name + "/mining_hoe").gameObject;
				toolItem2 = GameObject.Find(Prefab.name + "/tool_item1/tool_item2").gameObject;
				textObj = GameObject.Find(Prefab.name + "/tool_item1/tool_progress").gameObject;
				iconsParent = GameObject.Find(Prefab.name + "/tool_btn1/tool_btn1_icons").gameObject;
				toolCost = GameObject.Find(Prefab.name + "/tool_btn1/tool_cost").gameObject;
				
				SetLocation(position);
				SetSecond(maxSecond, second);
				setCost(iconId, cost);

				// The timer is registered under the prefab name; Destroy and SetActive(false)
				// remove it by the same name.
				if(Second > 0){
					Timer.AddTimer(Prefab.name, Second, new TimerCallBack(timerCallBack), new TimerCallBack(timerEndCallBack), 0.1f);
					AudioManager.PlaySound("Mine", -1, I+"_"+J);
				}
				_autoHarvestOre = autoHarvestOre;
			}
			private void timerCallBack(TimerArgs args){
				SetSecond(MaxSecond, args.Second);
			}
			private void timerEndCallBack(TimerArgs args){
				CheckTimeout();
			}
			/// <summary>
			/// Does nothing once the prefab's button is gone. At zero seconds it marks the tile
			/// dug; with ore the tool stays showing for harvest, otherwise it removes itself
			/// through the controller.
			/// </summary>
			public void CheckTimeout(){
				if(!toolBtn1) return;
				if(Second <= 0){
					// -2 leaves OreType and Type as they are, so only TileType becomes -1.
					_updateTileDataCallBack(I,J,-1,-2,-2);
					if(_hasOre){
						toolBtn1.SetActive(false);
						toolBtn2.SetActive(false);
						toolItem1.SetActive(false);
						miningHoe.SetActive(false);
						AudioManager.StopSound("Mine",0f, I+"_"+J);
						// Harvest is requested automatically only when more than one dig line was
						// allowed at creation.
						if(_autoHarvestOre){
							Messenger.Broadcast<int,int>(NotifyTypes.HarvestOreInMining, I, J);
						}
					}else{
						_hideMiningDigToolsCallBack(I,J);
					}
					Messenger.Broadcast(NotifyTypes.MiningDigToolsTimeout);
				}
			}
			/// <summary>
			/// Stores the position and moves the prefab there in its parent's space.
			/// </summary>
			public void SetLocation(Vector3 position){
				Position = position;
				Prefab.transform.localPosition = Position;
			}
			/// <summary>
			/// Hiding also stops the countdown; showing again does not restart it.
			/// </summary>
			public void SetActive(bool active){
				Prefab.SetActive(active);
				if(!active){
					Timer.RemoveTimer(Prefab.name);
				}
			}
			/// <summary>
			/// Stops the timer, schedules the prefab for destruction and stops its sound; the
			/// controller removes it from its dictionary separately.
			/// </summary>
			public void Destroy(){
				Timer.RemoveTimer(Prefab.name);
				GameObject.Destroy(Prefab);
				AudioManager.StopSound("Mine",0f, I+"_"+J);
			}
			public bool IsHided(){
				return !Prefab.activeSelf;
			}
			
			/// <summary>
			/// A negative maxSecond keeps the current total; remaining seconds are clamped at 0.
			/// The label and its first child show the same text.
			/// </summary>
			public void SetSecond(int maxSecond, int second){
				if(maxSecond>=0) MaxSecond = maxSecond;
				Second = second;
				Second = Second<0?0:Second;
				string sec = Statics.GetTime(Second,":");
				if (textObj != null) {
						
						textObj.GetComponent <TextMesh> ().text = sec;
						textObj.transform.GetChild (0).gameObject.GetComponent <TextMesh> ().text = sec;
				}
				if (toolItem2 != null) {
						
						// Progress grows as time runs out: with 60 total, 60 left gives about
						// 0.017 and 0 left about 1.017, tweened over one second.
						float scaleX = ((float)MaxSecond - (float)Second + 1) / (MaxSecond + 0.001f);
						scaleX = scaleX > MaxSecond ? MaxSecond : scaleX;
						iTween.ScaleTo (toolItem2, iTween.Hash ("x", scaleX, "time", 1, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
				}
			}
			/// <summary>
			/// Shows only the icon child named after IconId, and only while the icons root is
			/// active; the cost label and its first child are set while the cost root is active.
			/// </summary>
			public void setCost(string iconId, int cost){
				IconId = iconId;
				Cost = cost;
				if(iconsParent.activeSelf){
					for(int i=0;i<iconsParent.transform.childCount;i++){
						GameObject iconChildObj = iconsParent.transform.GetChild(i).gameObject;
						if(IconId!=iconChildObj.name){
							iconChildObj.SetActive(false);
						}else{
							iconChildObj.SetActive(true);
						}
					}
				}
				if(toolCost.activeSelf){
					toolCost.GetComponent <TextMesh> ().text = Cost.ToString();
					toolCost.transform.GetChild (0).gameObject.GetComponent <TextMesh> ().text = Cost.ToString();
				}
			}

			/// <summary>
			/// Sets remaining time to 0 and pushes it into the named timer.
			/// </summary>
			public void MakeTimeout(){
				Second = 0;
				Timer.SetTimerSecond(Prefab.name,Second);
			}
		}
		/// <summary>
		/// Sends a dig request for the cell with no checks.
		/// </summary>
		public void StartDigInMining(int i0, int j0){
			Messenger.Broadcast<int,int>(NotifyTypes.StartDigInMining, i0, j0);
		}
		/// <summary>
		/// Handles a tap on a cell: unknown cells and cells with negative TileType are ignored.
		/// Type 1 cells may start a dig, Type 2 cells request event data.
		/// </summary>
		public void CheckDigTools(int x0, int y0){
			string key = x0 + "_" + y0;
			if(TileInfoMapping.ContainsKey(key)){
				MiningMeshSceneOreTile tile = TileInfoMapping[key];
				if(tile.TileType>=0){
					if(tile.Type==1){
						// Stops when every dig line is busy: maxLineCount 2 with 2 tools shows a
						// message and returns.
						if(maxLineCount-miningDigTools.Count<=0){
							PopMessageCtrl.Show(Localization.Get("wkdlym"));
							return;
						}

						// TileType 0 to 2 start digging, 3 asks for confirmation before its own
						// request, and 4 or higher only shows an alert.
						if(tile.TileType>=0 && tile.TileType<=2){
							Messenger.Broadcast<int,int>(NotifyTypes.StartDigInMining, x0, y0);
						}else if(tile.TileType==3){
							ConfirmCtrl.Show(Localization.Get("qrxx"), Localization.Get("hgy"), delegate {
								Messenger.Broadcast<int,int>(NotifyTypes.FriedGranite, x0, y0);
							});
						}else if(tile.TileType>=4){
							AlertCtrl.Show(Localization.Get("tishi"), Localization.Get("zlwbd"));
						}
					}else if(tile.Type==2){
						Messenger.Broadcast<int, int>(NotifyTypes.CallMiningEventData, x0, y0);
					}
				}
			}
		}
		/// <summary>
		/// Harvest is requested only for a tool whose countdown has reached 0.
		/// </summary>
		public void CheckHarvestOre(int x0, int y0){
			string key = x0 + "_" + y0;
			if(miningDigTools.ContainsKey(key)){
				MiningDigToolsInfo digInfo = (MiningDigToolsInfo)miningDigTools[key];
				if(digInfo.Second<=0){
					Messenger.Broadcast<int, int>(NotifyTypes.HarvestOreInMining, x0, y0);
				}
			}
		}
		/// <summary>
		/// Only for a running tool; the second icon type asks for confirmation and plays a sound
		/// after confirming, other icons send the request at once.
		/// </summary>
		public void CheckAccelerationDig(int x0, int y0){
			string key = x0 + "_" + y0;
			if(miningDigTools.ContainsKey(key)){
				MiningDigToolsInfo digInfo = (MiningDigToolsInfo)miningDigTools[key];
				if(digInfo.Second>0){
					if(digInfo.IconId=="jiasutubiao2"){
						ConfirmCtrl.Show(Localization.Get("qrxx"), Localization.Get("qdjs"), delegate {
							Messenger.Broadcast<int, int>(NotifyTypes.AccelerationDigInMining, x0, y0);
							if(digInfo.IconId=="jiasutubiao2"){
								AudioManager.PlaySound("Detonator", 1, string.Empty);
							}
						});
					}else{
						Messenger.Broadcast<int, int>(NotifyTypes.AccelerationDigInMining, x0, y0);
					}
				}
				
			}
		}
		/// <summary>
		/// Cancelling a running tool always asks for confirmation first.
		/// </summary>
		public void CheckCancelAccelerationDig(int x0, int y0){
			string key = x0 + "_" + y0;
			if(miningDigTools.ContainsKey(key)){
				MiningDigToolsInfo digInfo = (MiningDigToolsInfo)miningDigTools[key];
				if(digInfo.Second>0){
					ConfirmCtrl.Show(Localization.Get("qrxx"), Localization.Get("qrzzwk"), delegate {
						Messenger.Broadcast<int, int>(NotifyTypes.CancelDigInMining, x0, y0);
					});
				}
			}
		}
		/// <summary>
		/// Applies each tile row, then redraws each affected world chunk once; rows 3 and 7 in
		/// chunk row 0, column 0 cause a single redraw of "0_0".
		/// </summary>
		public void UpdateAddTileListData(JArray data){
			List<string> chunkKeys = new List<string>();
			for(int i=0;i<data.Count;i++){
				JArray tile = (JArray)data[i];
				updateTileData(tile);
				int I = (int)tile[1];
				int J = (int)tile[0];
				int trunkI = I/trunkRow;
				int trunkJ = J/trunkCol;
				string trunkKey = trunkI + "_" + trunkJ;
				if(!chunkKeys.Contains(trunkKey)){
					chunkKeys.Add(trunkKey);
				}
			}
			foreach(string trunkKey in chunkKeys){
				drawTrunks(trunkKey);
			}
			callChangeMiningInfo();
		}
		/// <summary>
		/// Layout: [0] column, [1] row, [3] optional tile rows. Removes the tool (which also
		/// applies its stored rows), then marks the cell dug, clearing its ore, and redraws its
		/// chunk.
		/// </summary>
		public void UpdateDigToolsDataAfterHarvest(JArray data){
			if(data.Count>1){
				HideMiningDigTools((int)data[1],(int)data[0]);
				// Indexing throws if the cell is not in TileInfoMapping; the null check does not
				// guard that.
				MiningMeshSceneOreTile tile = TileInfoMapping[data[1]+"_"+data[0]];
				if(tile!=null){
					tile.TileType = -1;
					tile.OreType = -1;
					int index = tile.I;
					if(tile.TileType==-1 && Deptdeepest<index){
						Deptdeepest = index;
					}
					drawTrunks(tile.TrunkI+"_"+tile.TrunkJ);
				}
			}
			// Tile rows at [3] are applied and drawn as well.
			if(data.Count>3){
				UpdateAddTileListData((JArray)data[3]);
			}
		}
		/// <summary>
		/// Layout of data[0]: [0] column, [1] row, [4] ore type (5 or more counts as ore), [5]
		/// remaining and [6] total seconds, [7] icon type, [8] cost. data[1] is an optional list of
		/// tile rows revealed by this dig.
		/// </summary>
		public void UpdateDigToolsData(JArray data){
			if(data.Count>0){
				JArray digData = (JArray)data[0];
				if(digData!=null){
					ShowMiningDigTools((int)digData[1],(int)digData[0],(int)digData[6],(int)digData[5],(short)digData[7],(int)digData[8],((int)digData[4]>=5));
					if(data.Count>1){
						// Replaces any list stored earlier for the same cell.
						string key = digData[1].ToString() + "_" + digData[0].ToString();
						if(addTileListData.ContainsKey(key)){
							addTileListData.Remove(key);
						}
						addTileListData.Add(key, (JArray) data[1]);
						// Marks the dug cell Type 0, TileType -1 and OreType -1 in the data only,
						// then applies the stored rows the same way; drawing waits until the tool
						// is removed.
						updateTileData(new JArray(new object[]{digData[0],digData[1],0,-1,-1,0}));
						foreach(JArray d in addTileListData[key]){
							updateTileData(d);
						}
					}
				}
			}
		}
		/// <summary>
		/// Applies the stored rows for the current focus cell.
		/// </summary>
		public void StartAddTileListData(){
			StartAddTileListData(focusI,focusJ);
		}
		/// <summary>
		/// Applies and draws the stored rows for the cell, then drops them; does nothing if none
		/// are stored.
		/// </summary>
		public void StartAddTileListData(int x0,int y0){
			string key = x0 + "_" +y0;
			if(addTileListData.ContainsKey(key)){
				UpdateAddTileListData(addTileListData[key]);
				addTileListData.Remove(key);
			}
		}
		/// <summary>
		/// Drops stored rows for the cell without applying them.
		/// </summary>
		public void ClearTileListData(int x0,int y0){
			string key = x0 + "_" +y0;
			if(addTileListData.ContainsKey(key)){
				addTileListData.Remove(key);
			}
		}

		/*
		 * @desc 直接将采集中的进度条置为0
		 * @param {JArray} x0,y0 采集的坐标
		 */
		public void MakeDilToolsTimeout(JArray data)
		{
			if(data.Count>0)
			{
				for(int i=0;i<data.Count;i++)
				{
					JArray digData = (JArray)data[i];
					// Each row gives the column at [0] and the row at [1], forming the "row_col"
					// tool key.
					string key = ((int)digData[1]).ToString() + "_" + ((int)digData[0]).ToString();
					if(miningDigTools.ContainsKey(key))
					{
						miningDigTools[key].MakeTimeout();
					}
				}
			}
		}

		/// <summary>
		/// data[0] is a single tile row, wrapped in an array so UpdateAddTileListData can draw it;
		/// data[1] replaces the dig tool rows, which are then shown again.
		/// </summary>
		public void UpdateFriedGraniteEcho(JArray data){
			if(data.Count>1){
				UpdateAddTileListData(new JArray(data[0]));
				JArray updateTileData = (JArray)data[0];
				miningDigToolsData = (JArray)data[1];
				RefreshMiningDigTools();
			}
		}

		/// <summary>
		/// Backdates the last check by the full timeout so the next Action runs the visibility pass
		/// immediately.
		/// </summary>
		public void ResetAllTiles(){
			checkActiveDate = Time.fixedTime - checkActiveTimeout;
		}

		/// <summary>
		/// Focuses the next event tile on each call and wraps around; the modulo runs first so the
		/// index stays valid if the list has shrunk since the last call.
		/// </summary>
		public void LoopEventNodes(){
			if(eventNodes.Count>0){
				currentEventNodeIndex %= eventNodes.Count;
				Node node = eventNodes[currentEventNodeIndex];
				Focus(node.X0, node.Y0);
				currentEventNodeIndex++;
			}
		}

		/// <summary>
		/// Destroys every tool's objects, timer and sound, but leaves the dictionary filled, then
		/// broadcasts so listeners can store the tile mapping.
		/// </summary>
		public void Disposed(){
			foreach(MiningDigToolsInfo digInfo in miningDigTools.Values){
				digInfo.Destroy();
			}
			Messenger.Broadcast(NotifyTypes.FillToCachesFromTileMapping);
		}
	}
}
