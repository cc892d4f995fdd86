using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bribedex.Mobile
{
	public abstract class Device
	{
		protected Device () { }

		/// <summary>
		/// Ranges are checked in list order and the first match wins, so overlapping ranges go to
		/// the earlier entry. For example, 1.8 lies in both 16:9 ranges, and the first one wins.
		/// </summary>
		protected static List<AspectPair> aspectPairs = new List<AspectPair>() { 
			new AspectPair( 4f / 3f, 	0.05f, 	0.05f, 		AspectRatio._4x3 ),
			new AspectPair( 1.775f, 	0.075f, 0.075f,		AspectRatio._16x9 ),
			new AspectPair( 1.855f, 	0.075f, 0.075f,		AspectRatio._16x9 ),
			new AspectPair( 3f / 2f, 	0.05f, 	0.05f, 		AspectRatio._4x3 ),
			new AspectPair( 8f / 5f, 	0.05f, 	0.05f, 		AspectRatio._16x10 ),
			new AspectPair( 2.15f, 		0.15f, 	0.15f, 		AspectRatio._39x18 )
		};

		/**
         *  @brief  Determine which Aspect Ratio the AspectPair corresponds to.
         *  
         *  @param  float       aspectRatio     The aspect ratio.
         *  
         *  @return AspectRatio                 The closest aspect ratio estimation.
         */
        protected static AspectRatio AspectRatioForRatio( float aspectRatio )
		{
			// Returns the first entry whose range holds the ratio. A ratio that no entry holds
			// falls back to the first entry, 4:3.
			foreach( AspectPair ap in aspectPairs )
			{
				if( ap.Contains( aspectRatio ) )
				{
					return ap.returnRatio;
				}
			}
			return aspectPairs[0].returnRatio;
		}

		/**
         *  @brief  Determine which aspect ratio based on a width & height.
         *  
         *  @param  float   width           Screen Width.
         *  @param  float   height          Screen Height.
         *  
         *  @return AspectRatio             The closest aspect ratio estimation.
         */
        public static AspectRatio RatioForSize( float width, float height )
		{
			// Long side over short side makes portrait and landscape give the same ratio, e.g.
			// 1080x1920 gives 1.778, which is 16:9.
			float higherVal = Mathf.Max( width, height );
			float lowerVal = Mathf.Min( width, height );

			// A zero width or height makes this infinite or NaN, which matches no range and so
			// falls to the default.
			float aspectRatio = higherVal / lowerVal;

			return AspectRatioForRatio ( aspectRatio );
		}
	}

	/**
     *  @brief  Wrapper class for thresholding against screen ratios. 
     */
    public class AspectPair
	{
		public AspectRatio returnRatio;
		public float aspectRatio = 1.5f;
		public float upperThreshold = 1.0f;
		public float lowerThreshold = 1.0f;

		public AspectPair( float aspectRatio, float upperThreshold, float lowerThreshold, AspectRatio ratio )
		{
			this.aspectRatio 	= aspectRatio;
			this.upperThreshold = upperThreshold;
			this.lowerThreshold = lowerThreshold;
			this.returnRatio 	= ratio;
		}

		/// <summary>
		/// The bounds are inclusive, e.g. 4/3 with 0.05 covers 1.283 to 1.383.
		/// </summary>
		public bool Contains( float aspectRatio )
		{
			return aspectRatio <= this.aspectRatio + upperThreshold && 
					aspectRatio >= this.aspectRatio - lowerThreshold;
		}
	}
}
