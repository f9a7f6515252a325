/*
 * Unit tests for the generic Tree, BraverixStack and the PropertyList variant values. The tree
 * tests pin down the pre-order walk through getFirst and getNext, and check that a subtree walk
 * started inside an outer walk leaves the outer one in place. They also check that removing a node
 * drops its whole subtree from the count. The stack test checks that the oldest item is dropped
 * when the stack is full. The variant test checks that a value set as an object or as a string
 * reads back the same way and survives clone.
 */
using System.Drawing;
using JalvaLia;
using NormeNia;
using Xunit;

namespace EBuilder.Tests
{
    public class TreeStackTests
    {
        [Fact]
        public void TreeWalksPreOrderAndNestedWalksKeepTheirPlace()
        {
            Tree<string> root = new Tree<string>();
            root.value = "root";
            Tree<string> a = root.add("a");
            a.add("a1");
            a.add("a2");
            root.add("b");
            // addFirst puts its node before a, and insert(1, ...) places a1b between a1 and a2,
            // which gives the order checked below.
            root.addFirst("first");
            a.insert(1, "a1b");

            string order = "";
            // getFirst returns root itself, and getNext then yields descendants in pre-order until
            // null.
            for (Tree<string> t = root.getFirst(); t != null; t = root.getNext())
            {
                order += t.value + ",";
                if (t.value == "a")
                {
                    string inner = "";
                    // This walk covers a and its three children only, and the outer loop then goes
                    // on to b.
                    for (Tree<string> u = a.getFirst(); u != null; u = a.getNext()) inner += u.value;
                    Assert.Equal("aa1a1ba2", inner);
                }
            }
            Assert.Equal("root,first,a,a1,a1b,a2,b,", order);
            // The count includes the root: root, first, a, a1, a1b, a2 and b make 7.
            Assert.Equal(7, root.getCount());
        }

        [Fact]
        public void TreeRemoveSubtree()
        {
            Tree<string> root = new Tree<string>();
            Tree<string> a = root.add("a");
            Tree<string> a1 = a.add("a1");
            a1.add("a11");
            root.add("b");

            // Removing a1 takes a11 with it, so root, a and b remain.
            root.remove(a1);
            Assert.Equal(3, root.getCount());
            Assert.Empty(a.children);
        }

        [Fact]
        public void StackDropsOldestWhenFullAndPopsLastFirst()
        {
            // With room for 2 items, pushing 3 drops item 1, so only 3 and 2 pop out. On an empty
            // stack, pop and getLastItem give null.
            BraverixStack<int> stack = new BraverixStack<int>(2, true);
            stack.push(1);
            stack.push(2);
            stack.push(3);
            Assert.Equal(3, stack.getLastItem().value);
            Assert.Equal(3, stack.pop().value);
            Assert.Equal(2, stack.pop().value);
            Assert.Null(stack.pop());
            Assert.Null(stack.getLastItem());
        }

        [Fact]
        public void VariantGivesTheSameTextHoweverItWasSet()
        {
            PropertyList list = new PropertyList();
            PropertyListItem item = list.getItem("fontColor");
            // With defaultType color the text form is six lowercase hex digits of R, G and B, so
            // 0x12, 0xAB, 0xEF reads as 12abef.
            item.value.defaultType = "color";
            item.value.asObject = Color.FromArgb(255, 0x12, 0xAB, 0xEF);
            item.defaultValue.asString = "12abef";
            Assert.Equal(item.defaultValue.asString, item.value.asString);
            Assert.Equal(Color.FromArgb(255, 0x12, 0xAB, 0xEF), item.value.asObject);

            PropertyListItem width = list.getItem("width");
            width.value.defaultType = "double";
            width.value.asObject = 1.5;
            Assert.Equal("1.5", width.value.asString);
            // Text that does not parse as a number reads back as 0.
            width.value.asString = "bad";
            Assert.Equal(0, width.value.asInt32);

            // The clone keeps defaultType as well as the value, which is why the color still reads
            // back in hex.
            PropertyList copy = list.clone();
            Assert.Equal("color", copy.findItem("fontColor").value.defaultType);
            Assert.Equal("12abef", copy.findItem("fontColor").value.asString);
        }
    }
}
