/*
 * Keeps the location graph for a run: every node is stored by its Id and also grouped by depth,
 * and each parent's NextNodes list holds the links to its children. Initialize has a generator
 * build the world, then sets the current node to the node whose id is the NodeIndex in the current
 * run save, so that id must exist after generation. SetCurrentNode moves the position and adds one
 * to the location counter. Clean empties both maps and resets the position.
 */
using System.Collections.Generic;

public class GameHistoryData
{
    public Dictionary<int, LocationNode> Nodes = new Dictionary<int, LocationNode>();

    public LocationNode CurrentNode;

    public int CurrentLocation;

    public GameHistoryGenerator Generator;

    public Dictionary<int, List<LocationNode>> NodesByDepth = new Dictionary<int, List<LocationNode>>();

    public void Initialize(int worldIndex)
    {
        Generator = new GameHistoryGenerator();

        Generator.GenerateWorld(worldIndex);

        CurrentNode = Generator.FirstNode;

        CurrentNode = GetNode(SaveManager.Instance.CurrentRunSave.NodeIndex);
    }

    public void Clean()
    {
        CurrentNode = null;
        Nodes.Clear();
        CurrentLocation = 0;
        NodesByDepth.Clear();
    }

    public LocationNode CreateNode(int depth, LocationNode.NodeType nodeType, LocationNode parentNode = null, params int[] parameters)
    {
        // A single parent is wrapped in a one-item list; a null parent gives a root node with no
        // incoming link.
        return CreateNode(depth, nodeType, parentNode == null ? null : new List<LocationNode> { parentNode }, parameters);
    }

    public LocationNode CreateNode(int depth, LocationNode.NodeType nodeType, List<LocationNode> parentNodes, params int[] parameters)
    {
        if (!NodesByDepth.ContainsKey(depth))
        {
            NodesByDepth[depth] = new List<LocationNode>();
        }

        LocationNode node = new LocationNode(nodeType, parameters);

        // Dictionary.Add throws on a duplicate key, so each node Id must be unique until Clean
        // empties the map.
        Nodes.Add(node.Id, node);

        if (parentNodes != null)
        {
            parentNodes.ForEach(p =>
            {
                p.NextNodes.Add(node);
            });
        }

        NodesByDepth[depth].Add(node);

        // Depth is set after the node is already linked and listed, so code running between those
        // steps would not see it yet.
        node.Depth = depth;

        return node;
    }

    public LocationNode GetNode(int id)
    {
        // The indexer throws for an id that has not been created since the last Clean.
        return Nodes[id];
    }

    public void SetCurrentNode(LocationNode node)
    {
        CurrentNode = node;

        CurrentLocation++;
    }

    private void InitializeDebug()
    {
        var startNode = CreateNode(0, LocationNode.NodeType.Nothing);
        var regularNode = CreateNode(1, LocationNode.NodeType.NormalFight, startNode, 0);
        CreateNode(12, LocationNode.NodeType.BossFight, regularNode, 7);

        CurrentNode = startNode;
    }
}
