/**
 * 冒字通知。
 * */
using SE;
public class FailTipPublisher : EventManager.Publisher {
	private FailTipPublisher() {}
	private static FailTipPublisher m_failTipPub = new FailTipPublisher();
	public static FailTipPublisher Instance() {return m_failTipPub;}

	override public string Name { get { return "failtip"; } }
	
	public void NotifyFailTip(int id, DES des) {
		NotifyFailTipFrom(id, des, 0);
	}
	
	public void NotifyFailTipFrom(int id, DES des, int from) {
		Notify("failtip", id, des, from);
	}
}
