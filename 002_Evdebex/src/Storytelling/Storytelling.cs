/*
 * Turns flat dialogue rows from XML into per-ID lists of nodes and serves them to callers.
 * StorytellingTable.Build walks the StorytellingData rows in file order and merges consecutive
 * rows that share a StorytellingID and NodeIndex into one StorytellingNode. Along the way it
 * records which NpcIDs each dialogue uses, and it also indexes end-move scripts and actor prefabs.
 * CreateStorytelling wraps an ID's node list in a Storytelling cursor, which callers read with
 * GetCurrentNode and advance with OnNext until it returns null. The actor maps are static, so
 * every instance of the table shares them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Evdebex;
using Evdebex.Xml;

namespace Evdebex.Storytelling
{
	/// <summary> 각 Actor의 정보를 가지고 있다.
	/// </summary>
	public class ActorData
	{
		/// <summary>
		/// Id is the key of the actors map, and GetActorList matches it against the NpcIDs recorded
		/// for a dialogue.
		/// </summary>
		[XmlAttribute("ID")]
		public int Id;
		[XmlAttribute("Prefab")]
		public string prefab;
	}


	/// <summary>
	/// 1개의 대화
	/// </summary>
	public class Storytelling
	{
		/// <summary>
		/// This is the table's own list for the ID, not a copy, because CreateStorytelling passes
		/// the stored list straight in.
		/// </summary>
		private List<StorytellingNode> storytellingNodes = null;
		private int currentNodeIndex = 0;

		public Storytelling( List<StorytellingNode> newNodeList )
		{
			storytellingNodes = newNodeList;
			currentNodeIndex = 0;
		}


		private bool HasNextNode()
		{
			if( storytellingNodes == null || storytellingNodes.Count <= 0 )
			{
				return false;
			}

			return storytellingNodes.Count > currentNodeIndex;
		}


		/// <summary>
		/// Returns null once OnNext has moved the index past the last node, and also for an empty
		/// or dropped list, so a null result marks the end of the dialogue.
		/// </summary>
		public StorytellingNode GetCurrentNode()
		{
			if( storytellingNodes == null || storytellingNodes.Count <= 0 || storytellingNodes.Count <= currentNodeIndex )
			{
				return null;
			}

			return storytellingNodes[ currentNodeIndex ];
		}

		/// <summary>
		/// There is no upper bound here; stepping past the end only makes GetCurrentNode return
		/// null.
		/// </summary>
		public void OnNext()
		{
			currentNodeIndex++;
		}

		/// <summary>
		/// Drops this dialogue's reference to the node list; the list held in StorytellingTable
		/// for this ID is left intact.
		/// </summary>
		public void Reset()
		{
			if( storytellingNodes != null )
			{
				storytellingNodes = null;
			}
			currentNodeIndex = 0;
		}
	}	

	/// <summary>
	/// XML root for the dialogue table, marked for client use only. It holds the dialogue rows, the
	/// end-move scripts and the actor list, and StorytellingTable.Build reads all three.
	/// </summary>
	[XmlRoot( "StorytellingTable" )]
	[XmlOption(UsingFlags.Client)]
	public class StorytellingContainer
	{
		[XmlArray("Storytelling"), XmlArrayItem("Data", typeof(StorytellingData))]
		public List<StorytellingData> items;
		[XmlArray("StorytellingEndMove")]
		[XmlArrayItem("Data", typeof(StorytellingEndMove))]
		public List<StorytellingEndMove> enditems;
		[XmlArray("Actor")]
		[XmlArrayItem("Data", typeof(ActorData))]
		public List<ActorData> actors;
	}

	/// <summary>
	/// One XML row. Build merges rows that sit next to each other and share both StorytellingID and
	/// NodeIndex into a single StorytellingNode, and NpcID is the actor recorded for that dialogue.
	/// </summary>
	public class StorytellingData  
	{
		[XmlAttribute("StorytellingID")]
		public int StorytellingID;

		[XmlAttribute("NodeIndex")]
		public int NodeIndex;

		[XmlAttribute("TransformType")]
		public StorytellingTransformType TransformType;

		[XmlAttribute("NpcID")]
		public int NpcID;

        [XmlAttribute( "DescriptionID" )]
        public string DescriptionID = string.Empty;

        [XmlAttribute( "AnimationName" )]
		public string AnimationName = string.Empty;

        [XmlAttribute( "AudioName" )]
		public string AudioName = string.Empty;
	}

	public class StorytellingEndMove
	{
		[XmlAttribute("StorytellingID")]
		public int StorytellingID;
		[XmlAttribute("EndMove")]
		public string EndMove = string.Empty;
	}

	/// <summary>
	/// Groups the rows that make up one step of a dialogue. It is identified by dialogue ID and
	/// node index, and it keeps the rows in the order Build added them.
	/// </summary>
	public class StorytellingNode
	{
		#region Member Variables

		protected int _storytellingId;
		protected int _nodeIndex;

		#endregion // Member Variables

		#region Properties

		public int storytellingId
		{
			get { return _storytellingId; }
		}

		public int nodeIndex
		{
			get { return _nodeIndex; }
		}
        public List<StorytellingData> storytellingDataList
        {
            get { return _storytellingDataList; }
        }
		protected List<StorytellingData> _storytellingDataList = new List<StorytellingData>();
		#endregion // Properties

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public StorytellingNode( int id, int nodeIdx )
		{
			this._storytellingId = id;
			this._nodeIndex = nodeIdx;
		}

		#endregion // Constructor

		/// <summary>
		/// 노드에 StorytellingData를 추가해준다.
		/// </summary>
		public void AddStorytellingData( StorytellingData item )
		{
			// Contains uses reference equality here, because StorytellingData does not override
			// Equals, so only the exact same object is skipped; a separate row with equal values
			// is still added.
			if( _storytellingDataList.Contains( item ) )
				return;

			this._storytellingDataList.Add( item );
		}

		/// <summary>
		/// Puts -1 into both identifiers and empties the row list, leaving the node unusable until
		/// new values are given to it.
		/// </summary>
		public void Reset()
		{
			this._storytellingId = -1;
			this._nodeIndex = -1;
			this._storytellingDataList.Clear();
		}
	}


	/// <summary>
	/// Maps each StorytellingID to its ordered list of nodes. Build fills the map, and the lookup
	/// methods read from it.
	/// </summary>
	public class StorytellingTable : BaseTable<int, List<StorytellingNode> , StorytellingContainer, StorytellingTable>
	{
		/// <summary>
		/// Static, so it is shared by every instance of the table. Each Build replaces it entirely
		/// from the container's actor list.
		/// </summary>
		private static Dictionary<int, ActorData> actors = new Dictionary<int, ActorData>();
		/// <summary>
		/// Maps each StorytellingID to the set of NpcIDs seen in its rows. Build adds to it without
		/// clearing it first, so only Release empties it.
		/// </summary>
		private static Dictionary<int, HashSet<int>> actorUsages = new Dictionary<int, HashSet<int>>();

		/// <summary>
		/// 종료되기 직전에 움직일 스크립트.
		/// </summary>
		public Dictionary<int, string> storytellingEndMove { get; private set; }

		protected override bool Build(ref string message, StorytellingContainer container, bool checkValidity)
		{
			// Replaced on each Build, so end moves from an earlier load do not carry over.
			storytellingEndMove = new Dictionary<int, string>();
			// A table with no dialogue rows fails the build, and nothing is added to items.
			if (container.items == null || container.items.Count == 0)
			{
				message += string.Format("Build Failed : {0}\n", XmlFileName);
				message += string.Format("  [Cause: Storytelling Data is empty]\n", new object[0]);
				return false;
			}

			// Tracks the previous row, which lets Build tell whether the current row continues the
			// last node, starts a new node, or begins a new dialogue. Example: rows (7,0), (7,0),
			// (7,1) give ID 7 two nodes, the first holding two rows and the second holding one.
			int curStorytellingId = -1;
			int curNodeindex = -1;
			foreach (StorytellingData item in container.items)
			{
				if ( items.ContainsKey( item.StorytellingID ) )
				{
					// Same dialogue and same node as the previous row, so the row joins the last
					// node in the list.
					if( curStorytellingId == item.StorytellingID && curNodeindex == item.NodeIndex ) 
					{
                        List<StorytellingNode> storyNodeList = items[item.StorytellingID];
						if( storyNodeList != null && storyNodeList.Count > 0 )
						{
							storyNodeList[ storyNodeList.Count - 1 ].AddStorytellingData( item );
						}
					}
					else if( curStorytellingId == item.StorytellingID && curNodeindex != item.NodeIndex ) 
					{
						// Same dialogue but a new node index, so a new node is appended after the
						// existing ones.
						StorytellingNode node = new StorytellingNode( item.StorytellingID, item.NodeIndex );
						node.AddStorytellingData( item );

						items[ item.StorytellingID ].Add( node );
					}

				}
				else
				{					
					// First row seen for this ID starts a new list with a single node. If an ID
					// that is already in items comes back after rows of a different ID, neither
					// branch above runs, so that row joins no node, although its NpcID is still
					// recorded below.
					StorytellingNode node = new StorytellingNode( item.StorytellingID, item.NodeIndex );
					node.AddStorytellingData( item );
					List<StorytellingNode> newItemList = new List<StorytellingNode>();
					newItemList.Add( node );
					items.Add( item.StorytellingID, newItemList );
				}

				curStorytellingId = item.StorytellingID;
				curNodeindex = item.NodeIndex;

				// This step runs for every row, so each NpcID used by a dialogue is collected once
				// per StorytellingID, whatever node it sits in.
				HashSet<int> table = null;
				if (actorUsages.TryGetValue(item.StorytellingID, out table) == false)
				{
					table = new HashSet<int>();
					actorUsages.Add(item.StorytellingID, table);
				}

				if (table.Contains(item.NpcID) == false)
				{
					table.Add(item.NpcID);
				}
			}

			foreach (StorytellingEndMove item in container.enditems)
			{
				// Only the first end-move entry for an ID is kept; later entries for the same ID
				// are ignored.
				if (storytellingEndMove.ContainsKey(item.StorytellingID) == false)
					storytellingEndMove.Add(item.StorytellingID, item.EndMove);
			}

			// ToDictionary throws if two actors share an Id.
			actors = container.actors.ToDictionary( p => p.Id );
			return true;
		}

		/// <summary>
		/// Returns the stored list itself, or null when the ID was never built.
		/// </summary>
		public List<StorytellingNode> GetStorytellingNodeList(int storytellingId)
		{
			List<StorytellingNode> resultNodeList = null;
			if( items.TryGetValue( storytellingId, out resultNodeList ) )
			{
				return resultNodeList;
			}

			return null;
		}

		public string GetStorytellingEndMove(int storytellingId)
		{
			// On a miss, TryGetValue overwrites script with null, so an unknown ID returns null.
			// An empty string comes back only while storytellingEndMove is still unset, before the
			// first Build.
			string script = string.Empty;
			if (storytellingEndMove != null)
				storytellingEndMove.TryGetValue(storytellingId, out script);
			return script;
		}

		/// <summary>
		/// Returns null both for an unknown ID and for an empty node list, so callers only get a
		/// cursor with at least one node.
		/// </summary>
		public Storytelling CreateStorytelling(int storytellingId)
		{
			List<StorytellingNode> nodeList = GetStorytellingNodeList( storytellingId );
			if( nodeList != null && nodeList.Count > 0 )
			{
				return new Storytelling( nodeList );
			}

			return null;
		}


		/// <summary>
		/// Clears the static actor maps as well, which affects every instance of the table.
		/// </summary>
		public override void Release()
		{
			items.Clear();

			if (actors != null)
				actors.Clear();

			if (actorUsages != null)
				actorUsages.Clear();

			if (storytellingEndMove != null)
				storytellingEndMove.Clear();
		}

		/// <summary>
		/// Always returns a new list, empty when nothing is known for the story. Its order follows
		/// the HashSet's enumeration, and NpcIDs that have no matching actor are skipped.
		/// </summary>
		public List<ActorData> GetActorList(int storyId)
		{
			List<ActorData> list = new List<ActorData>();

			HashSet<int> table = null;

			if (actorUsages.TryGetValue(storyId, out table))
			{
				if (table != null)
				{
					foreach (int actorId in table)
					{
						ActorData data = null;
						actors.TryGetValue(actorId, out data);
						if (data != null)
							list.Add(data);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Returns null both when the actor is unknown and when Build has not filled the actor map.
		/// </summary>
		public string GetPrefabName(int actorId)
		{
			ActorData actorData = null;
			if (actors != null)
				actors.TryGetValue(actorId, out actorData);

			if (actorData == null)
				return null;

			return actorData.prefab;
		}
	}
}
