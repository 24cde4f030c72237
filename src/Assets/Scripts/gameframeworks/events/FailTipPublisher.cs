/**
 * 冒字通知。
 * */
using SE;
public class FailTipPublisher : EventManager.Publisher {
	private FailTipPublisher() {}
	private static FailTipPublisher m_failTipPub = new FailTipPublisher();
	public static FailTipPublisher Instance() {return m_failTipPub;}

	override public string Name { get { return "failtip"; } }

	// 客户端自己发出的冒字ID
	public static class FailTipEnum {
		/// <summary>
		/// Both IDs are negative.
		/// </summary>
		public const int FTE_No_Gold = -1002;
		public const int FTE_No_Silver = -1003;
	}
	
	public void NotifyFailTip(int id, DES des) {
		// Passes 0 as the source. Callers of NotifyFailTipFrom who leave out from get -1, so the
		// two paths send different values.
		NotifyFailTipFrom(id, des, 0);
	}
	
	public void NotifyFailTipFrom(int id, DES des, int from = -1) {
		// Notify gets the arguments in the order id, des, from, under the event "failtip".
		Notify("failtip", id, des, from);
	}
}
