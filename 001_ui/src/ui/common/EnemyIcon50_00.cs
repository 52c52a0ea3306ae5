namespace ui.common {
	/// <summary>
	/// Enemy picture fixed to size 50 when it wakes.
	/// </summary>
	public class EnemyIcon50_00 : EnemyImage
	{
		// Use this for initialization
		public EnemyIcon50_00()
		{
		}

		private void Awake()
		{
			this.initialize(50);
		}

	}
}
