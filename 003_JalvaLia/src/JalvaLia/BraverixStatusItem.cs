/*
 * Holds one change of a float value as its old and its new value.
 */
namespace JalvaLia {
	// 一次数值变化
	public class BraverixStatusItem {
		public float oldValue;
		public float newValue;

		public BraverixStatusItem (float oldValue, float newValue) {
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
	}
}
