/*
 * Checks that SetItem keys items by m_type: type 1 goes from count 3 to 5 in place and type 2 is
 * added, so two items remain, and an absent type gives null.
 */
using Xunit;

public class DailyInfoTests
{
    [Fact]
    public void SetItemReplacesTheItemOfItsTypeAndAddsANewType()
    {
        DailyInfo info = new DailyInfo();
        info.AddItem(new DailyItem { m_type = 1, m_cnt = 3 });
        info.SetItem(new DailyItem { m_type = 1, m_cnt = 5 });
        info.SetItem(new DailyItem { m_type = 2, m_cnt = 1 });

        Assert.Equal(2, info.Items.Count);
        Assert.Equal(5, info.GetItem(1).m_cnt);
        Assert.Equal(1, info.GetItem(2).m_cnt);
        Assert.Null(info.GetItem(3));
    }
}
