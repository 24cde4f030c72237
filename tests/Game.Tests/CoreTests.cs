/*
 * Checks that writing a PropertyManager's observed fields raises "prop:valueChanged" with the
 * manager and field name, with frames run between writes; the finally removes the subscription and
 * object from the shared engine world.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CoreTests
{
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
            // m_level raises nothing, and m_name appears once even though two frames ran after it.
            Assert.Equal(new[] { "pm m_name", "pm m_titleID", "pm m_armyName" }, got);
        }
        finally
        {
            sub.Unsubscribe();
            Object.DestroyImmediate(go);
        }
    }
}
