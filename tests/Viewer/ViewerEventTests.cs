/*
 * Checks that viewer control events raised through the event interface reach handlers subscribed
 * on the wrapper, and that removing handlers from a multi-view event provider with none subscribed
 * does not throw. The first test calls a multicaster built over the control through that
 * interface, and the second reaches the provider type by reflection.
 */
using AxPLMMVLib;
using Xunit;

namespace PCDViewer.Tests.Viewer
{
    public class ViewerEventTests
    {
        [Fact]
        public void MulticasterHandsEveryControlEventToTheWrappersSubscribers()
        {
            AxPLMMVCtrl viewer = new AxPLMMVCtrl();
            // Calls on com pass through the multicaster to the viewer's own events.
            PLMMVLib._IPLMMVCtrlEvents com = new AxPLMMVCtrlEventMulticaster(viewer);
            // Each handler appends its arguments and a ";" so the string records both the order
            // and the content of each event.
            string got = "";
            viewer.OnPCDRedliningCreated += new _IPLMMVCtrlEvents_OnPCDRedliningCreatedEventHandler((s, e) =>
                got += (s == viewer) + e.bstrOrigFile + e.lDocID + e.lApplID + e.bstrRMLFile + ";");
            viewer.OnHyperlinkClicked += (s, e) => got += e.lRCID + "," + e.lBmkID + "," + e.lDocID + e.bstrURL + ";";
            viewer.OnMenuPdeDocClicked += (s, e) =>
                got += e.lPDE_DOC_ID + "," + e.lPDE_FOLDER_ID + "," + e.lPDE_DOC_OBJ_TYPE + "," + e.lRCID + "," + e.lBmkID + "," + e.lDocID + e.bstrURL + ";";
            viewer.OnFileInternalLoaded += (s, e) => got += e.bstrFile + e.lDocID + "," + e.lApplID + ";";

            com.OnPCDRedliningCreated("plan.dwg", 7, 3, "plan.dwg.rml");
            com.OnHyperlinkClicked(1, 2, 3, "pcs://a");
            com.OnMenuPdeDocClicked(1, 2, 3, 4, 5, 6, "pcs://b");
            com.OnFileInternalLoaded("c.txt", 8, 9);

            // Worked through: "True" comes from s == viewer, followed by plan.dwg, 7, 3 and
            // plan.dwg.rml. There is no comma before each URL because lDocID and bstrURL are
            // joined directly.
            Assert.Equal("Trueplan.dwg73plan.dwg.rml;1,2,3pcs://a;1,2,3,4,5,6pcs://b;c.txt8,9;", got);
        }

        [Fact]
        public void MultiViewHandlersRemovedWithNoneSubscribedAreIgnored()
        {
            System.Type type = typeof(PLMMultiView.MView).Assembly.GetType("PLMMultiView._DMViewEvents_EventProvider");
            // Null is passed as the one constructor argument.
            object provider = System.Activator.CreateInstance(type, new object[] { null });
            // The test has no Assert, so it passes as long as neither remove call throws.
            type.GetMethod("remove_NewHyperlinkClicked").Invoke(provider, new object[] { null });
            type.GetMethod("remove_HyperlinkClicked").Invoke(provider, new object[] { null });
        }
    }
}
