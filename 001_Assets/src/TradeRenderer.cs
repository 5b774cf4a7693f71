/*
 * Keeps one TradeNode per trade outpost, placed at its hex, and one flow line per trade link, all
 * parented under this object. Outpost events add or remove nodes, and link events replace the line
 * stored under the link's key, colored and sized by the link's level. OnEnable destroys every
 * child and clears both maps before subscribing, then builds nodes for the outposts already known.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.ClientModel;
using Prosper.Entities.Outposts;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts.Widgets;
using Starborne.Client.Handlers;
using Starborne.Unity.View.Utilities;
using UnityEngine;

public class TradeRenderer : MonoBehaviour
{
    public TradeNode TradeNodePrefab;
    public Gradient TradeLinkColorGradient;
    public AnimationCurve TradeLinkWidthCurve;
    public GameObject TradeLinkPrefab;

    private Dictionary<HexIndex, TradeNode> _tradeNodes = new Dictionary<HexIndex, TradeNode>();
    private readonly Dictionary<DualKey, FlowRenderer> _tradeLinks = new Dictionary<DualKey, FlowRenderer>();

    private void OnEnable()
    {
        //Destroy all existing trade nodes and lines
        foreach (Transform c in transform)
            Destroy(c.gameObject);
        _tradeNodes.Clear();
        _tradeLinks.Clear();

        TradeHandler.OnLinkEstablished += UpdateTradeLines;
        TradeHandler.OnLinkUpdated += UpdateTradeLines;
        GameStateManager.InitComplete += OnOutpostAdded;
        OutpostHandler.Instance.OutpostsAdded += OnOutpostAdded;
        OutpostHandler.Instance.OutpostsRemoved += OnOutpostRemoved;
        // Nodes for the outposts already known are built at once, because InitComplete does not
        // fire again when the component is enabled after the game has loaded.
        OnOutpostAdded();
    }

    private void OnDisable()
    {
        TradeHandler.OnLinkEstablished -= UpdateTradeLines;
        TradeHandler.OnLinkUpdated -= UpdateTradeLines;
        GameStateManager.InitComplete -= OnOutpostAdded;
        OutpostHandler.Instance.OutpostsAdded -= OnOutpostAdded;
        OutpostHandler.Instance.OutpostsRemoved -= OnOutpostRemoved;
    }

    private void OnOutpostAdded()
    {
        OnOutpostAdded(OutpostHandler.Instance.GetAll().ToArray());
    }

    private void OnOutpostAdded(params Outpost[] outposts)
    {
        foreach (var outpost in outposts)
        {
            if (outpost.OPType != OutpostType.Trade) continue;
            // A position that already has a node is skipped, so the InitComplete call and the
            // enable-time call can overlap without making duplicates.
            if (_tradeNodes.ContainsKey(outpost.Position)) continue;

            var tradeNode = Instantiate(TradeNodePrefab);
            tradeNode.gameObject.transform.position = outpost.Position.ToVector3();
            tradeNode.transform.SetParent(transform);
            tradeNode.Setup(outpost);

            _tradeNodes.Add(outpost.Position, tradeNode);
        }
    }

    private void OnOutpostRemoved(params Outpost[] outposts)
    {
        foreach (var outpost in outposts)
        {
            if (outpost.OPType != OutpostType.Trade) continue;
            if (!_tradeNodes.ContainsKey(outpost.Position)) continue;
            Destroy(_tradeNodes[outpost.Position].gameObject);
            _tradeNodes.Remove(outpost.Position);
        }
    }

    private void UpdateTradeLines(TradeLink link)
    {
        // An old line for the key is destroyed first; a new key gets a null placeholder that is
        // either filled or removed below.
        if (_tradeLinks.ContainsKey(link.GetKey()))
        {
            var existing = _tradeLinks[link.GetKey()];
            var existingGameObject = existing.gameObject;
            if (existingGameObject) Destroy(existing.gameObject);
        }
        else _tradeLinks.Add(link.GetKey(), null);

        if (link.Level > 0)
        {
            GameObject line = Instantiate(TradeLinkPrefab);
            line.transform.SetParent(transform);
            // Level is scaled into 0..1 over 50 steps, so level 25 gives 0.5 and level 50 or more
            // gives 1; this value picks the color from the gradient and the width from the curve.
            var percentToFull = Mathf.Clamp01((float) link.Level / 50);
            var color = TradeLinkColorGradient.Evaluate(percentToFull);
            var amp = TradeLinkWidthCurve.Evaluate(percentToFull);
            var renderer = line.GetComponent<FlowRenderer>();
            renderer.SetFlow(link.A.Cell.Position, link.B.Cell.Position, 0f, color, amp);
            _tradeLinks[link.GetKey()] = renderer;

            // Both ends must already have nodes, since the dictionary lookup throws for a missing
            // position; each node is set up again with the link's outpost.
            _tradeNodes[link.A.Position].Setup(link.A);
            _tradeNodes[link.B.Position].Setup(link.B);
        }
        else
        {
            // A level of 0 or below leaves no line and drops the key, including a placeholder just
            // added.
            _tradeLinks.Remove(link.GetKey());
        }
    }
}
