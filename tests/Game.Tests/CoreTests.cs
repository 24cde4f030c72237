using System.Collections.Generic;
using ixtador;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CoreTests
{
    class ShopPublisher : EventManager.Publisher
    {
        public override string Name
        {
            get { return "shop"; }
        }

        public void Bought(int id)
        {
            Notify("bought", id);
        }

        public void Failed(int err)
        {
            Notify("error", new object[] { err });
        }
    }

    [Fact]
    public void EventsReachTheirSubscribersUntilTheyUnsubscribe()
    {
        List<string> got = new List<string>();
        ISubscriber first = EventManager.Subscribe("test:ping");
        ISubscriber second = EventManager.Subscribe("test:ping");
        first.Handler = args => { got.Add("first " + args[0] + args[1]); second.Unsubscribe(); };
        second.Handler = args => got.Add("second");
        EventManager.Notify("test:ping", 1, "a");
        EventManager.Notify("test:ping", 2, "b");
        first.Unsubscribe();
        first.Unsubscribe();
        EventManager.Notify("test:ping", 3, "c");
        EventManager.Notify("test:nobody");
        Assert.Equal(new[] { "first 1a", "first 2b" }, got);

        // a publisher's events are named after it
        ISubscriber bought = EventManager.Subscribe("shop:bought");
        ISubscriber error = EventManager.Subscribe("shop:error");
        bought.Handler = args => got.Add("bought " + args[0]);
        error.Handler = args => got.Add("error " + args[0] + " of " + args.Length);
        new ShopPublisher().Bought(2001);
        new ShopPublisher().Failed(-3);
        bought.Unsubscribe();
        error.Unsubscribe();
        Assert.Equal(new[] { "first 1a", "first 2b", "bought 2001", "error -3 of 1" }, got);
    }

    [Fact]
    public void ACharactersObservedPropertiesNotifyWhenTheyChange()
    {
        GameObject go = new GameObject("Player");
        PropertyManager pm = go.AddComponent<PropertyManager>();
        List<string> got = new List<string>();
        ISubscriber sub = EventManager.Subscribe("prop:valueChanged");
        sub.Handler = args => got.Add((ReferenceEquals(args[0], pm) ? "pm " : "? ") + args[1]);
        try
        {
            pm.m_name = "林风";
            pm.m_level = 5;
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            pm.m_titleID = 3;
            pm.m_armyName = "龙骑";
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "pm m_name", "pm m_titleID", "pm m_armyName" }, got);
        }
        finally
        {
            sub.Unsubscribe();
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void ARequestTypeStaysLockedUntilItsAnswer()
    {
        GameObject go = new GameObject("Wait");
        ServerWait wait = go.AddComponent<ServerWait>();
        wait.LockWait(ServerWait.WaitType.WAITTYPE_Shop);
        wait.LockWait(ServerWait.WaitType.WAITTYPE_Shop);
        Assert.True(wait.IsLocking(ServerWait.WaitType.WAITTYPE_Shop));
        Assert.False(wait.IsLocking(ServerWait.WaitType.WAITTYPE_UseBag));
        wait.ReleaseWait(ServerWait.WaitType.WAITTYPE_UseBag);
        Assert.True(wait.IsLocking(ServerWait.WaitType.WAITTYPE_Shop));
        wait.ReleaseWait(ServerWait.WaitType.WAITTYPE_Shop);
        Assert.False(wait.IsLocking(ServerWait.WaitType.WAITTYPE_Shop));
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void TextsPositionsAndLabelMarkup()
    {
        MultiLang.Init();
        Assert.Equal("[#f7941d]", MultiLang.Get("c2"));
        Assert.Equal("no/such/key", MultiLang.Get("no/such/key"));
        Assert.Equal("[#f7e7c5]体力：80", MultiLang.Format("`instance/tili`", 80));
        Assert.Equal("[#62e810][林风]：\n    [#f7e7c5]好", MultiLang.Format("`c4`[{0}]：\n    `c1`{1}", "林风", "好"));
        Assert.Equal("a`b 1", MultiLang.Format("a`b {0}", 1));

        Point p = C2SUtil.C2S(new Vector3(1.5f, 9f, -2.25f));
        Assert.Equal(150, p.x);
        Assert.Equal(-225, p.y);
        Assert.Equal(new Vector3(1.5f, 0f, -2.25f), C2SUtil.S2C(p));
        Assert.Equal(2, C2SUtil.C2S(new Vector3(0.016f, 0f, 0f)).x);

        GameObject go = new GameObject("Label");
        MWSuperLabel label = go.AddComponent<MWSuperLabel>();
        label.Text = "[#ff0000]红色[#ffffff]的<#(item:2001)新手剑>![#12345]";
        Assert.Equal("红色的新手剑![#12345]", label.DisplayString);
        label.parseColorTags = false;
        label.Text = "[#ff0000]红";
        Assert.Equal("[#ff0000]红", label.DisplayString);
        Assert.False(label.HasInvalidChar("林风"));
        Assert.True(label.HasInvalidChar("a`b"));
        Assert.True(label.HasInvalidChar("[林风]"));
        Object.DestroyImmediate(go);
    }
}
