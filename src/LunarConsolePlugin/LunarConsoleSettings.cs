using UnityEngine;



namespace LunarConsolePlugin
{
	/// <summary>
	/// Holds log entry colors
	/// </summary>
	[System.Serializable]
	public class LogEntryColors
	{
		/// <summary>
		/// Foreground color
		/// </summary>
		[SerializeField]
		public Color32 foreground;

		/// <summary>
		/// Background color
		/// </summary>
		[SerializeField]
		public Color32 background;
	}

	/// <summary>
	/// Holds colors for log overlay
	/// </summary>
	[System.Serializable]
	public class LogOverlayColors
	{
		/// <summary>
		/// Exception log entry colors
		/// </summary>
		[SerializeField]
		public LogEntryColors exception = MakeColors( 0xFFEA4646, 0xFF1E1E1E );

		/// <summary>
		/// Error log entry colors
		/// </summary>
		[SerializeField]
		public LogEntryColors error = MakeColors( 0xFFEA4646, 0xFF1E1E1E );

		/// <summary>
		/// Warning log entry colors
		/// </summary>
		[SerializeField]
		public LogEntryColors warning = MakeColors( 0xFFCBCB40, 0xFF1E1E1E );

		[SerializeField]
		public LogEntryColors debug = MakeColors( 0xFF9BDDFF, 0xFF1E1E1E );



		/// <summary>
		/// Each field gets its own LogEntryColors instance, so editing one entry does not change
		/// another.
		/// </summary>
		private static LogEntryColors MakeColors( uint foreground, uint background )
		{
			return new LogEntryColors()
			{
				foreground = MakeColor( foreground ),
				background = MakeColor( background )
			};
		}



		/// <summary>
		/// Unpacks 0xAARRGGBB into Color32, which takes r, g, b, a. For example, 0xFF1E1E1E gives
		/// a=255, r=30, g=30, b=30.
		/// </summary>
		private static Color32 MakeColor( uint argb )
		{
			byte a = (byte)( ( argb >> 24 ) & 0xFF );
			byte r = (byte)( ( argb >> 16 ) & 0xFF );
			byte g = (byte)( ( argb >> 8 ) & 0xFF );
			byte b = (byte)( ( argb >> 0 ) & 0xFF );
			return new Color32( r, g, b, a );
		}
	}

	[System.Serializable]
	public class ExceptionWarningSettings
	{
		[SerializeField]
		public ExceptionWarningDisplayMode displayMode = ExceptionWarningDisplayMode.All;
	}

	/// <summary>
	/// The overlay is off by default. maxVisibleLines and timeout apply when it is enabled.
	/// </summary>
	[System.Serializable]
	public class LogOverlaySettings
	{
		[SerializeField]
		public bool enabled;

		[SerializeField]
		public LogOverlayColors colors;

		[SerializeField]
		[Tooltip( "Maximum visible lines count" )]
		public int maxVisibleLines = 3;

		[SerializeField]
		[Tooltip( "The amount of time each line would be diplayed" )]
		public float timeout = 1f;
	}
}
