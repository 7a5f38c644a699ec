using DORTELIN.XControls.ElementPositioner;
using DORTELIN.XControls.Enum;
using Xunit;

namespace MeldaRo.Tests.Controls
{
    // ElementPositioner tells the first and the last item container of a list which end it is (the XControls round
    // the outer corners by it). AdjustElementPositions sets FirstElement, then LastElement; these are those steps.
    public class ElementPositionerTests
    {
        private sealed class Item : IElementPositon
        {
            public ElementPosition Position = ElementPosition.Middle;

            public void _SetElementPosition(ElementPosition position)
            {
                Position = position;
            }
        }

        [Fact]
        public void AnItemThatChangesEndsKeepsItsNewPosition()
        {
            Item a = new Item(), b = new Item();
            var positioner = new ElementPositioner { FirstElement = a, LastElement = b };

            // the list is turned round: [b, a]
            positioner.FirstElement = b;
            positioner.LastElement = a;
            Assert.Equal(ElementPosition.First, b.Position);
            Assert.Equal(ElementPosition.Last, a.Position);

            // a is removed: [b], the only item is the first and there is no last
            positioner.FirstElement = b;
            positioner.LastElement = null;
            Assert.Equal(ElementPosition.First, b.Position);
            Assert.Equal(ElementPosition.Middle, a.Position);
        }
    }
}
