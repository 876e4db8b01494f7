using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Draws the run map from the current GameHistoryData: one view per location, a column per depth,
/// and a link from each location to each of its next ones. The seed only jitters the positions, so
/// the same map is drawn the same way each time.
/// </summary>
public class MapUICreator : MonoBehaviour
{
    public GameObject PrefabNode;
    public GameObject PrefabLink;
    public GameObject PrefabDestination;

    /// <summary>
    /// Parent of the node views and the destination markers.
    /// </summary>
    public GameObject ParentNode;

    /// <summary>
    /// Parent of the links, drawn under the nodes.
    /// </summary>
    public GameObject ParentLink;

    /// <summary>
    /// The marker of the player's team on the map.
    /// </summary>
    public GameObject PlayerGroup;

    /// <summary>
    /// The scrolled content holding the whole map.
    /// </summary>
    public RectTransform Content;

    public float DepthSpacing = 4f;
    public float RowSpacing = 3f;
    public float Jitter = 0.5f;

    public Sprite SpriteFight;
    public Sprite SpriteHardFight;
    public Sprite SpriteBoss;
    public Sprite SpriteEvent;
    public Sprite SpriteFountain;
    public Sprite SpriteStart;

    List<GameObject> m_created = new List<GameObject>();

    public void Initialize(int seed)
    {
        Clean();
        System.Random random = new System.Random(seed);
        GameHistoryData data = PlayerGameplay.Instance.GameHistoryData;

        int lastDepth = data.NodesByDepth.Keys.Max();

        foreach (int depth in data.NodesByDepth.Keys.OrderBy(d => d))
        {
            List<LocationNode> nodes = data.NodesByDepth[depth];

            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject go = Instantiate(PrefabNode);
                go.name = "Node_" + nodes[i].Id;
                go.transform.SetParent(ParentNode.transform, false);
                float x = depth * DepthSpacing;
                float y = (i - (nodes.Count - 1) * 0.5f) * RowSpacing;

                // The start and the boss stay on the centre line.
                if (depth > 0 && depth < lastDepth)
                {
                    x += (float)(random.NextDouble() * 2 - 1) * Jitter;
                    y += (float)(random.NextDouble() * 2 - 1) * Jitter;
                }

                go.transform.localPosition = new Vector3(x, y, 0);
                go.GetComponent<LocationNodeView>().Initialize(nodes[i], GetSprite(nodes[i]));
                m_created.Add(go);
            }
        }

        foreach (List<LocationNode> nodes in data.NodesByDepth.Values)
        {
            foreach (LocationNode node in nodes)
            {
                CreateLinks(node);
            }
        }

        if (data.CurrentNode != null && data.CurrentNode.View != null)
        {
            PlayerGroup.transform.position = data.CurrentNode.View.transform.position;
        }

        SetContentSize(data.NodesByDepth.Count);
    }

    void CreateLinks(LocationNode node)
    {
        LocationNodeView view = node.View;
        view.Links.Clear();
        view.NextNodes.Clear();

        foreach (LocationNode next in node.NextNodes)
        {
            GameObject link = Instantiate(PrefabLink);
            link.name = "Link_" + node.Id + "_" + next.Id;
            link.transform.SetParent(ParentLink.transform, false);
            Vector3 from = view.transform.localPosition;
            Vector3 to = next.View.transform.localPosition;
            Vector3 delta = to - from;
            link.transform.localPosition = (from + to) * 0.5f;
            link.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
            link.transform.localScale = new Vector3(delta.magnitude, 1f, 1f);
            view.Links.Add(link);
            view.NextNodes.Add(next.View);
            m_created.Add(link);
        }
    }

    Sprite GetSprite(LocationNode node)
    {
        switch (node.Type)
        {
            case LocationNode.NodeType.Nothing:
                return SpriteStart;
            case LocationNode.NodeType.HardFight:
            case LocationNode.NodeType.DoubleFight:
            case LocationNode.NodeType.TripleFight:
                return SpriteHardFight;
            case LocationNode.NodeType.BossFight:
                return SpriteBoss;
            case LocationNode.NodeType.Fountain:
                return SpriteFountain;
            case LocationNode.NodeType.Event:
            case LocationNode.NodeType.Tutorial:
                return SpriteEvent;
            default:
                return SpriteFight;
        }
    }

    /// <summary>
    /// Makes the scrolled content wide enough for the given number of depths.
    /// </summary>
    public void SetContentSize(int depthCount)
    {
        if (Content != null)
        {
            Content.sizeDelta = new Vector2(depthCount * DepthSpacing, Content.sizeDelta.y);
        }
    }

    /// <summary>
    /// Scrolls the map so the given depth, kept between min and max, sits in the middle.
    /// </summary>
    public void SetMapFocus(int depth, int min, int max)
    {
        int focus = Mathf.Clamp(depth, min, max);

        if (Content != null)
        {
            Content.localPosition = new Vector3(-focus * DepthSpacing, Content.localPosition.y, Content.localPosition.z);
        }
    }

    public void Clean()
    {
        foreach (GameObject go in m_created)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }

        m_created.Clear();
    }
}
