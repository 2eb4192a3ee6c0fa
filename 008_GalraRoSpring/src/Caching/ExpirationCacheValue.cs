/*
 * Pairs a cached value with an expiry time taken from the local clock when the value is built, so
 * that ExpirationCache can tell live entries from stale ones.
 */
using System;

namespace GalraRo.Spring.Caching

{
    public class ExpirationCacheValue
    {
        public ExpirationCacheValue(object value)
        {
            Value = value;
        }

        public ExpirationCacheValue(object value, TimeSpan timeToLive)
            : this(value)
        {
            TimeToLive = timeToLive;
            ExpirationTime = DateTime.Now.Add(timeToLive);
        }

        public DateTime? ExpirationTime { get; }


        public bool Expired
        {
            get
            {
                // A value built without a time to live has no expiry and counts as already
                // expired, so Get treats it as a miss.
                if (!ExpirationTime.HasValue) return true;

                // The comparison is strict. With a time to live of 5 minutes from time t, the
                // value is live up to and including t+5min and expired after that. A zero time to
                // live expires as soon as the clock moves.
                return ExpirationTime.Value < DateTime.Now;
            }
        }


        public TimeSpan TimeToLive { get; private set; }


        public object Value { get; private set; }
    }
}
