// Stands in for the ad/reward SDK's entry point (NoahUnity.Noah). There is no ad network here:
// the calls do nothing and no result callback ever comes, so NoahHandler's flags stay unset and
// the Logo scene goes on after its own time-out. GetOfferFlag is false: no offer wall to show.
namespace NoahUnity
{
	public class Noah
	{
		public enum ResultState
		{
			Noah_RESULT_SUCCESS = 0,
			Noah_EXIST_SSP = -1,
			Noah_NO_ACTION = -2,
			Noah_RESULT_ERROR = -3,
			Noah_RESULT_SYSTEM_ERROR = -4,
			Noah_PAY_COVER_DIFFER = -5,
			Noah_BANNER_CLICKED = 10,
			Noah_BANNER_CLOSED = 11,
			Noah_BANNER_ERROR = 12,
			Noah_REVIEW_CLICKED = 20,
			Noah_REVIEW_ERROR = 21,
			Noah_OFFER_CLOSED = 30,
		}

		public enum BannerSize { TOP_BANNER }

		public enum BannerEffect { LOOP }

		public enum Orientation { PORTRAIT }

		static Noah instance;

		public static Noah Instance {
			get {
				if (instance == null) {
					instance = new Noah();
				}
				return instance;
			}
		}

		/// <summary>
		/// The result codes of the callbacks' "result" field: 0 success, -1 the ad network is
		/// still starting, -2 no action amount.
		/// </summary>
		public static ResultState ConvertResultState(int result)
		{
			return (ResultState)result;
		}

		public void SetDebugMode(bool debug)
		{
		}

		public void Connect(string consumerKey, string secretKey, string actionId)
		{
		}

		public void Commit(string actionId)
		{
		}

		public void SetGUID(string guid)
		{
		}

		public void Suspend()
		{
		}

		public void Resume()
		{
		}

		public void Close()
		{
		}

		public bool GetOfferFlag()
		{
			return false;
		}

		public void ShowBannerView(BannerSize size, int x, int y)
		{
		}

		public void SetBannerEffect(BannerEffect effect)
		{
		}

		public void CloseBanner()
		{
		}

		public void Offer(string userId, Orientation orientation)
		{
		}
	}
}
