// Stand-in for the platform's cloud saved-games service that CloudSaveManager talks to. The
// service is not to be had here: this keeps one save's bytes in memory.
namespace SavedGames {

	public static class CloudStorage {
		private static readonly object guard = new object ();
		private static byte[] save = new byte[0];

		public static byte[] Read () {
			lock (guard) {
				return save;
			}
		}

		public static void Write (byte[] data) {
			lock (guard) {
				save = data;
			}
		}

		public static void Delete () {
			Write (new byte[0]);
		}
	}
}
