/*
 * Builds a tree of speaker groups, speakers and the rows of the fourth par, and keeps speaker
 * icons in step with state updates. The first full refresh (SetData(null)) creates every node and
 * caches the nodes and rows in three dictionaries. Later full refreshes find the dictionaries set
 * and add no nodes, but they still raise SetDataFinished and then call Child.SetData(null). Udp
 * events for the speakers info table walk the whole tree and set the icon on each node whose
 * speaker id matches. Each node holds three DataRows in fixed slots: node row, group row and
 * speaker row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using Wrapper;
using ZaldeDex.Common;
using CommonUtils;

namespace ZaldeDex.Speakers
{
  /// <summary> Class for treeview. Description of usage of Speaker Indices. <see cref="SIndices"></see> </summary>
  public class AssignSpeakersTree : DbAssignCommon
  {
    MultiselectTreeView m_treeView;
    // handle of datatable for data
    int m_spks = -1; 
    // handle of datatable for speaker info
    int m_spksInfo = -1;
    // handle of datatable for speaker groups
    int m_spksGroup = -1;
    // handle of datatable for speaker recognizer
    int m_spksRecs = -1;


    /// <summary>
    /// Maps group id to group node; key -1 holds the root node created on the first refresh.
    /// </summary>
    Dictionary<decimal, DbAssignTreeNode> zoneDictionary;
    /// <summary>
    /// Maps speaker id to speaker row; used to put the speaker row into each node built from the
    /// fourth par.
    /// </summary>
    Dictionary<decimal, DataRow> spkDictionary;
    /// <summary>
    /// Filled once; a non-null value stops the nodes of the fourth par from being added again.
    /// </summary>
    Dictionary<decimal, DbAssignTreeNode> recDictionary;

    /// <summary>
    /// Raised with null EventArgs after each full refresh, before Child runs.
    /// </summary>
    public event EventHandler SetDataFinished;

    /// <summary>Assign that marks the rebuilt nodes (the session's destinations); run after every full refresh.</summary>
    public DbAssignCommon Child { get; set; }

    public AssignSpeakersTree(DbBasicView view, MultiselectTreeView treeView, int spksPar, int spksInfoPar, int spksGroupPar, int spksRecsPar) : base(view)
    {
      m_treeView = treeView;
      m_spks = AddPar(spksPar, true,
        new DbAssignColumn("SpeakerId", typeof(decimal)),
        new DbAssignColumn("pName", typeof(String)));
      m_spksInfo = AddPar(spksInfoPar, true,
        new DbAssignColumn("SpeakerId", typeof(decimal)),
        new DbAssignColumn("State", typeof(String)),
        new DbAssignColumn("SessionId", typeof(decimal)));
      m_spksGroup = AddPar(spksGroupPar, true, 
        new DbAssignColumn("ParentGroupId", typeof(decimal)), 
        new DbAssignColumn("pName", typeof(string)),
        new DbAssignColumn("GroupId", typeof(decimal)));
      m_spksRecs = AddPar(spksRecsPar, true, 
        new DbAssignColumn("RecId", typeof(decimal)), 
        new DbAssignColumn("GroupId", typeof(decimal)),
        new DbAssignColumn("SpeakerId", typeof(decimal)));

    }
    /// <summary>
    /// Its values 0 to 2 follow the slot order used for Rows here (node row, group row, speaker
    /// row), and Count is 3, the length of that array.
    /// </summary>
    public enum TableType
    {
      Node,
      Parent,
      Data,
      Count
    }

    /// <summary> Selected Item(s) - like a windows.forms.Treeview controll </summary>
    public UInt64 Selected { get; set; }

    /// <summary>
    /// TreeView.Sort orders nodes by text when no sorter is set; the selected node is saved first
    /// and assigned again afterwards.
    /// </summary>
    public void SortASCAplhanum()
    {
      var selectedNode = m_treeView.SelectedNode;
      m_treeView.Sort();
      m_treeView.SelectedNode = selectedNode;
    }
    
    /// <summary>
    /// Static, so the index lookups are done once, from the tables the first instance sees.
    /// </summary>
    static bool indicesFilled = false;

    public override void SetData(SetDataEvent e)
    {
      if (e == null)
      {
        // udpatedata
        DataView speakers         = GetPar(m_spks);
        DataView speakersInfo     = GetPar(m_spksInfo);
        DataView speakersGroups   = GetPar(m_spksGroup);
        DataView speakersRecNames = GetPar(m_spksRecs);

        if (!indicesFilled)
        {
          IndicesFiller.Fill(speakers.Table, typeof(SIndices));
          IndicesFiller.Fill(speakersInfo.Table, typeof(SIIndices));
          IndicesFiller.Fill(speakersGroups.Table, typeof(SGIndices));
          IndicesFiller.Fill(speakersRecNames.Table, typeof(SRIndices));
          indicesFilled = true;
        }
        DbAssignTreeNode rootNode;
        // Only the first full refresh builds group nodes; later ones reuse the map and take the
        // root from it.
        if (zoneDictionary == null)
        {
          zoneDictionary = new Dictionary<decimal, DbAssignTreeNode>(speakersGroups.Count);
          rootNode       = new DbAssignTreeNode("SpkGroups",null);
          rootNode.Tag   = "SPKS_TREE_ROOTZONENAME";
          rootNode.Text  = National.GetText("SPKS_TREE_ROOTZONENAME");
          // The root sits at key -1, but groups whose parent id is -1 skip the lookup and are
          // added at the top level beside the root, not under it.
          zoneDictionary[-1] = rootNode;
          m_treeView.Nodes.Add(rootNode);

          foreach (DataRowView drv in speakersGroups)
          {
            var myGroupName   = drv[SGIndices.pName];
            var myGroupId     = (decimal)drv[SGIndices.GroupId];
            var parentGroupId = (decimal)drv[SGIndices.ParentGroupId];

            // fix if the group is selfparent
            if(myGroupId == parentGroupId){
              // The fix is written back into the row itself, so the group becomes top level.
              drv[SGIndices.ParentGroupId] = parentGroupId = -1;
              System.Diagnostics.Debug.Assert(false, "Selfparent group", "Fixing selfparent of group with id {0}", myGroupId);
            }

            DbAssignTreeNode parentNode = null;
            if (parentGroupId != -1)
            {

              // A parent not seen yet gets an empty placeholder. It shows <ERROR> and stays out of
              // the tree until its own row is read; that row fills its slots and attaches it.
              if (!zoneDictionary.TryGetValue(parentGroupId, out parentNode))
              {
                parentNode = new DbAssignTreeNode("SpkGroups",null);
                zoneDictionary[parentGroupId] = parentNode;
              }
            }

            DbAssignTreeNode myNode = null;
            // Slots 0 and 1 both hold the group row; slot 2, the speaker, stays null.
            var dInit = new DataRow[] { drv.Row, drv.Row, null };
            if (!zoneDictionary.TryGetValue(myGroupId, out myNode))
            {
              myNode = new DbAssignTreeNode("SpkGroups", dInit);
              zoneDictionary[myGroupId] = myNode;
            }
            else // already initialized by parentNotes
            {
              // Rows copies into the node's existing array and sets Text to the group name.
              myNode.Rows = dInit;
            }
            if (parentNode != null)
            {
              parentNode.Nodes.Add(myNode);
            }
            else // unknown parentGroup
            {
              m_treeView.Nodes.Add(myNode);
            }
          } // speakersGroups
        }
        else // there is prepared zoneDictionary
        {
          rootNode = zoneDictionary[-1];
        }// speakersGroups

        // Rebuilt on each full refresh, but read only while speaker nodes and nodes of the fourth
        // par are being created, so it sets only their first icon.
        var speakersInfoDictionary = new Dictionary<decimal, DataRow>(speakersInfo.Count);
        foreach (DataRowView drv in speakersInfo)
        {
          speakersInfoDictionary[(decimal)drv[SIIndices.SpeakerId]] = drv.Row;
        }

        if (spkDictionary == null)
        {
          spkDictionary = new Dictionary<decimal, DataRow>(speakers.Count);

          foreach (DataRowView drv in speakers)
          {
            var speakerId = (decimal)drv[SIndices.SpeakerId];
            // Speaker nodes go directly under the root. Only slot 2 is set, so Text becomes the
            // speaker name; without an info row the icon stays Guest.
            var speakerNode = new DbAssignTreeNode("SpkRecs", new DataRow[] { null, null, drv.Row });
            rootNode.Nodes.Add(speakerNode);
            spkDictionary[speakerId] = drv.Row;
            DataRow drInfo;
            if (speakersInfoDictionary.TryGetValue(speakerId, out drInfo))
            {
              speakerNode.SetSpeakerState((string)drInfo[SIIndices.State]);
            }
          }
        }// speakers
        if (recDictionary == null)
        {
          recDictionary    = new Dictionary<decimal, DbAssignTreeNode>(speakersRecNames.Count);

          foreach (DataRowView drv in speakersRecNames)
          {
            // Each row must name a group already in zoneDictionary and carry an id present in
            // spkDictionary, because the indexers below throw KeyNotFoundException otherwise.
            var recId         = (decimal)drv[SRIndices.Id];
            var groupId       = (decimal)drv[SRIndices.GroupId];
            var dnGroupNode   = zoneDictionary[groupId];
            var drSpeaker     = spkDictionary[recId];
            // The slots hold this row, the group's row and the speaker row, so the node shows the
            // speaker name and its Id is the speaker id. A speaker can therefore appear both under
            // the root and under a group.
            var recNode       = new DbAssignTreeNode("SpkRecs", new DataRow[] { drv.Row, dnGroupNode.Rows[0], drSpeaker });
            DataRow drInfo;
            if (speakersInfoDictionary.TryGetValue(recId, out drInfo))
            {
              recNode.SetSpeakerState((string)drInfo[SIIndices.State]);
            }
            recDictionary[recId] = recNode;
            dnGroupNode.Nodes.Add(recNode);
          }
        }// speakersRecNames

        var evH = SetDataFinished;
        if (evH != null)
        {
          evH(this, null);
        }
        if (Child != null)
        {
          Child.SetData(null);
        }
      } 
      else
      {
        // Only rows of the speakers info table are handled; any other event leaves the tree as it
        // is.
        if (e.m_Type == SetDataEventType.Udp && e.m_Row.Table.TableName == "ELLELIX_SRVT_SPEAKERS_INFO")
        {
          // update state of speaker in treeview
          if (m_treeView.Nodes.Count == 0)
          {
            return;
          }

          // Nodes[0] is the first top-level node; the walk reaches the other top-level nodes
          // through NextNode.
          var root = m_treeView.Nodes[0] as DbAssignTreeNode;
          this.SetStateOfSpeaker((decimal)e.m_Row[SIIndices.SpeakerId], (string)e.m_Row[SIIndices.State], root);
        }
      }// e
    }

    /// <summary>
    /// Visits the node, its following siblings through NextNode and all its children, and sets the
    /// state on every speaker node whose Id matches. A speaker listed in several places is
    /// therefore updated in each. Siblings are reached again from each child's call, which only
    /// repeats the same icon change.
    /// </summary>
    private void SetStateOfSpeaker(decimal id, string state, DbAssignTreeNode node)
    {
      if(node == null) return;
      if(node.Id == id){
        node.SetSpeakerState(state);
      }
      this.SetStateOfSpeaker(id, state, node.NextNode as ZaldeDex.Speakers.AssignSpeakersTree.DbAssignTreeNode);
      foreach(var child in node.Nodes){
        this.SetStateOfSpeaker(id, state, child as DbAssignTreeNode);
      }
    }

    public class DbAssignTreeNode : TreeNode
    {
      bool   m_isGroup;

      /// <summary>
      /// Three slots: node row, group row and speaker row. The constructor allocates the array, and
      /// the Rows setter copies into it rather than replacing it.
      /// </summary>
      internal DataRow[] m_dr;
      public DataRow[] Rows { 
        get { return m_dr; } 
        internal set {
          // A non-null value must have at least three elements; a null value keeps the current
          // slots and only refreshes Text.
          if (value != null)
          {
            m_dr[0] = value[0];
            m_dr[1] = value[1];
            m_dr[2] = value[2];
          }
          if (m_dr != null)
          {
            // Groups take their text from slot 0 and speakers from slot 2; an empty slot gives
            // <ERROR>, and a DBNull name gives null text.
            Text = m_isGroup ?
              (m_dr[0] != null ? (m_dr[0][SGIndices.pName] as string) : "<ERROR>")
              :
              (m_dr[2] != null ? (m_dr[2][SIndices.pName] as string) : "<ERROR>")
              ;
          }
        } }

      public int ImageIndexBase { get; private set; }
      
      /// <summary>
      /// Returns -1 when the relevant row is missing or detached, so a node whose row has left its
      /// table never matches a real id.
      /// </summary>
      public decimal Id { 
        get { 
          if(m_dr == null){
            return -1;
          }
          if(m_isGroup){
            if (m_dr[0] == null || m_dr[0].RowState == DataRowState.Detached)
            {
              return -1;
            }
            return (decimal)m_dr[0][SGIndices.GroupId]; 
          } else {
            if (m_dr[2] == null || m_dr[2].RowState == DataRowState.Detached)
            {
              return -1;
            }
            return (decimal)m_dr[2][SIndices.SpeakerId];
          }
        } 
      }

      public bool IsGroup
      {
        get { return m_isGroup; }
      }

      /// <summary>
      /// A second spelling of the node kind; setting it resets the icon to Group or Guest, just as
      /// NodeType does.
      /// </summary>
      public String NodeTypeEnum
      {
        get
        {
          return m_isGroup ? "GROUP" : "SPEAKER";
        }
        internal set
        {
          m_isGroup = value == "GROUP";
          ImageIndexBase = ImageIndex = SelectedImageIndex = m_isGroup ? (int)IconList.Type.Group : (int)IconList.Type.Guest;
        }
      }

      public void SetSpeakerState(string state)
      {
        if (this.IsGroup)
        {
          return;
        }

        // Group nodes keep their icon. IDLE maps to Speaker, TRANSMITTING to TransSpeaker and
        // LOGGED to Guest; any other state gives the Group icon.
        var iconType = IconList.Type.Group;
        switch (state)
        {
        case "IDLE":
          iconType = IconList.Type.Speaker;
          break;
        case "TRANSMITTING":
          iconType = IconList.Type.TransSpeaker;
          break;
        case "LOGGED":
          iconType = IconList.Type.Guest;
          break;
        }

        // All three indices are set together, so the icon is the same whether or not the node is
        // selected.
        ImageIndexBase = ImageIndex = SelectedImageIndex = (int)iconType;
      }

      public String NodeType
      {
        get
        {
          return m_isGroup ? "SpkGroups" : "SpkRecs";
        }
        internal set
        {
          // Any value other than SpkGroups makes a speaker node; setting it overwrites an icon
          // chosen by SetSpeakerState.
          m_isGroup = value == "SpkGroups";
          ImageIndexBase = ImageIndex = SelectedImageIndex = m_isGroup ? (int)IconList.Type.Group : (int)IconList.Type.Guest;
        }
      }

      /// <summary>
      /// NodeType is set first because the Rows setter chooses the text source by m_isGroup. m_dr
      /// is allocated before Rows because the setter copies into it. A null rows argument leaves
      /// the slots empty and the text &lt;ERROR&gt;.
      /// </summary>
      internal DbAssignTreeNode(string nodeType, params DataRow[] rows)
        : base("unknown", 0, 0)
      {
        NodeType = nodeType;
        m_dr = new DataRow[3];
        Rows = rows;
      }
    }
  }
}
