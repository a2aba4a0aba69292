/*
 * Checks TRTree, whose Add and Insert shift sibling indices and whose node count covers every
 * depth. Also checks the enumerator of the generic linked list.
 */
using System.Collections.Generic;
using CalvoZo;
using CalvoZo.GenericLinkedList;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class TreeTests
    {
        [Fact]
        public void CategoryTreeCountsNodesAtEveryDepth()
        {
            TRTree tree = new TRTree();
            Assert.Equal(new[] { 0, 1 }, tree.Nodes.Add(new[] { "DCC", "SSB" }));
            int sub = tree.Nodes[0].Nodes.Add("Elektro");
            tree.Nodes[0].Nodes[sub].Nodes.Add("Kabel");
            TRTreeNode first = new TRTreeNode("Allgemein");
            tree.Nodes.Insert(0, first);

            Assert.Equal("Allgemein", tree.Nodes[0].Text);
            Assert.Equal("DCC", tree.Nodes[1].Text);
            // Five nodes: Allgemein, DCC, SSB, DCC's child Elektro and its child Kabel.
            Assert.Equal(5, tree.GetNodeCount());

            tree.Nodes.Remove(first);
            Assert.Equal(4, tree.GetNodeCount());
            Assert.Equal("DCC", tree.Nodes[0].Text);
        }

        [Fact]
        public void EnumeratorWalksToTheEndAndResetStartsOver()
        {
            var a = new GenericLinkedListItem<string>("a", null);
            // The second argument links the new item after the given one, giving the chain a, b,
            // c.
            var b = new GenericLinkedListItem<string>("b", a);
            new GenericLinkedListItem<string>("c", b);
            var e = new GenericLinkedListEnumerator<string>(b);

            var seen = new List<string>();
            while (e.MoveNext()) seen.Add(e.Current);
            // Enumeration starts at the item it was given, so a is skipped.
            Assert.Equal(new[] { "b", "c" }, seen);

            e = new GenericLinkedListEnumerator<string>(b);
            e.MoveNext(); e.MoveNext();
            // Reset returns to the head of the chain, not to b where the enumerator started.
            e.Reset();
            Assert.True(e.MoveNext());
            Assert.Equal("a", e.Current);
        }
    }
}
