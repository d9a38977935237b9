/*
 * Checks through captured output how the shared MessageManager.Instance forwards messages. Each
 * message opened as a group or submitted inside one is indented two spaces per open level, groups
 * close innermost first, and output goes on after Dispose. The expected lines depend on this exact
 * order of calls.
 */
using System;
using System.Linq;
using torneTec.Messages;
using torneTec.MotionDesk.RoadPlugin.Messages;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    public class MessageManagerTests
    {
        [Fact]
        public void MessagesReachTheServiceAndGroupsCloseLastOpenedFirst()
        {
            string output = TestHost.Capture(() =>
            {
                MessageManager.Instance.Submit(new IDS_INFORMATION("alone"));
                MessageManager.Instance.OpenMessageGroup(new IDS_INFORMATION("outer"));
                MessageManager.Instance.OpenMessageGroup(new IDS_INFORMATION("inner"));
                MessageManager.Instance.Submit(new IDS_ERROR("in both"));
                MessageManager.Instance.CloseLastMessageGroup();
                // Submitted after the inner group closed, so it sits one level deep; a message
                // with no text prints only its code.
                MessageManager.Instance.Submit(new IDS_WARNING_HEIGHTTRANSITION_OVERLAP());
                MessageManager.Instance.CloseLastMessageGroup();
                MessageManager.Instance.CloseLastMessageGroup();
                MessageManager.Instance.OpenMessageGroup(new IDS_INFORMATION("left open"));
                // The next message comes with no indent, so Dispose is expected to close the group
                // left open without stopping output.
                MessageManager.Instance.Dispose();
                MessageManager.Instance.Submit(new IDS_INFORMATION("after"));
            });

            Assert.Equal(new[]
            {
                "Info RoadGeometryGenerator 31.9.4 | alone",
                "Info RoadGeometryGenerator 31.9.4 | outer",
                "  Info RoadGeometryGenerator 31.9.4 | inner",
                "    Error RoadGeometryGenerator 31.9.5 | in both",
                "  Warning RoadGeometryGenerator 31.9.13",
                "Info RoadGeometryGenerator 31.9.4 | left open",
                "Info RoadGeometryGenerator 31.9.4 | after"
            }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
