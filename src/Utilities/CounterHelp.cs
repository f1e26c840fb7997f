/*
 * Holds descriptive help texts for performance counters as compile-time string constants, grouped
 * by area into nested classes: cache, local and remote cache, jobs, schedules, accounts,
 * messaging, throttling, settings and harvesting. Nothing here runs; callers only read the
 * constants. C# copies const values into each referencing assembly, so a changed text shows up
 * only in callers rebuilt afterwards. Several groups pair a total with a rate, and the wording
 * states whether that rate is per second, per minute or per day.
 */
namespace Utilities
{
	public class CounterHelp
	{
		/// <summary>
		/// Help for the shared cache counters. All entries except the last three describe
		/// per-second rates, while the entries, trims and estimated-size texts describe current
		/// amounts.
		/// </summary>
		public class CacheCounterHelp
		{
			/// <summary>
			/// The lease entries follow one lease through its steps: issued to a client,
			/// re-granted, authorized on a set, expired unused, or obsolete when presented too
			/// late.
			/// </summary>
			public const string LeasesAuthorizedPerSecHelp = "Number of leases per second that were provided in a set request and were authorized to perform the set.";

			public const string LeasesRegrantedPerSecHelp = "Number of leases per second that were re-granted to a client.";

			public const string LeasesExpiredPerSecHelp = "Number of leases per second that have expired without being used to set a value.";

			public const string LeasesIssuedPerSecHelp = "Number of leases issued per second to a client.";

			/// <summary>
			/// This entry and SetWithoutLeaseFulfilledPerSecHelp differ only in whether a lease was
			/// active when a set arrived without one. If a lease was active the set counts here; if
			/// not, it is fulfilled and counts under the other entry.
			/// </summary>
			public const string SetWithoutLeasePerSecHelp = "Number of set requests per second that did not provide a lease when there was an active lease.";

			public const string ObsoleteLeaseSetPerSecHelp = "Number of set request per second that provided a lease that is obsolete because it wasn't used within the timeout period.";

			public const string SetWithoutLeaseFulfilledPerSecHelp = "Number of set requests per second that did not provide a lease but were fulfilled anyway because there was not an active lease.";

			public const string GetsPerSecHelp = "Number of gets per second.";

			/// <summary>
			/// Hits, misses and retries are separate rates next to the overall gets rate above.
			/// </summary>
			public const string GetHitsPerSecHelp = "Number of get hits per second.";

			public const string GetMissesPerSecHelp = "Number of get misses per second";

			public const string GetRetriesPerSecHelp = "Number of get retries per second";

			public const string OperationsPerSecHelp = "Number of operations per second.";

			public const string RemovesPerSecHelp = "Number of removes per second.";

			/// <summary>
			/// The remove outcomes are split into removed, key not present and expired, next to the
			/// overall RemovesPerSecHelp rate.
			/// </summary>
			public const string RemoveHitsPerSecHelp = "Number of removes per second where a cache entry was actually removed.";

			public const string RemoveMissesPerSecHelp = "Number of removes per second where a cache entry for the key did not exists in the cache.";

			public const string RemoveExpiredPerSecHelp = "Number of removes per second where a cache entry expired.";

			public const string SetsPerSecHelp = "Number of sets per second.";

			/// <summary>
			/// Stores and errors are the two set outcomes described here, next to the overall
			/// SetsPerSecHelp rate.
			/// </summary>
			public const string SetStoresPerSecHelp = "Number of sets per second that successfully stored a value.";

			public const string SetErrorsPerSecHelp = "Number of sets per second where an error occurred that prevented a value from being stored.";

			public const string EntriesHelp = "Number of entries.";

			public const string TrimsHelp = "Number of trims.";

			/// <summary>
			/// This is the only entry in the group that states a unit.
			/// </summary>
			public const string EstimatedSizeMbHelp = "Estimated size of all entries in MB.";
		}

		/// <summary>
		/// Help for local and remote cache counters. Every entry comes as a total plus a per-second
		/// twin with the same wording and a rate suffix.
		/// </summary>
		public class LocalCacheCounterHelp
		{
			public const string LocalGetsHelp = "Number of local cache get requests.";

			public const string LocalGetsPerSecHelp = "Number of local cache get requests per second.";

			public const string LocalGetHitsHelp = "Number of local cache get requests that found a cached value.";

			public const string LocalGetHitsPerSecHelp = "Number of local cache get requests that found a cached value per second.";

			public const string LocalGetMissesHelp = "Number of local cache get requests that did not find a cached value.";

			public const string LocalGetMissesPerSecHelp = "Number of local cache get requests that did not find a cached value per second.";

			/// <summary>
			/// Stores and failures are the two outcomes of the local set attempts that
			/// LocalSetsHelp counts.
			/// </summary>
			public const string LocalSetStoresHelp = "Number of local cache set attempts that successfully stored a value.";

			public const string LocalSetStoresPerSecHelp = "Number of local cache set attempts that successfully stored a value per second.";

			public const string LocalSetFailuresHelp = "Number of local cache set attempts that failed to store a value.";

			public const string LocalSetFailuresPerSecHelp = "Number of local cache set attempts that failed to store a value per second.";

			public const string LocalSetsHelp = "Number of local cache set attempts.";

			public const string LocalSetsPerSecHelp = "Number of local cache set attempts per second.";

			/// <summary>
			/// From here on, the entries cover remote calls: unavailable clients, exceptions, hits,
			/// misses, stores and failures, and cache-server connection failures.
			/// </summary>
			public const string RemoteClientUnavailableHelp = "Number of times a requested remote client was unavailable.";

			public const string RemoteClientUnavailablePerSecHelp = "Number of times a requested remote client was unavailable per second.";

			public const string RemoteGetExceptionsHelp = "Number of remote exceptions caught while performing a get request.";

			public const string RemoteGetExceptionsPerSecHelp = "Number of remote exceptions caught while performing a get request per second.";

			public const string RemoteGetHitsHelp = "Number of remote get requests that found a cached value.";

			public const string RemoteGetHitsPerSecHelp = "Number of remote get requests that found a cached value per second.";

			public const string RemoteGetMissesHelp = "Number of remote get requests that did not find a cached value.";

			public const string RemoteGetMissesPerSecHelp = "Number of remote get requests that did not find a cached value per second.";

			public const string RemoteGetsHelp = "Number of remote get requests.";

			public const string RemoteGetsPerSecHelp = "Number of remote get requests per second.";

			public const string RemoteSetExceptionsHelp = "Number of remote exceptions caught while attempting to set a value.";

			public const string RemoteSetExceptionsPerSecHelp = "Number of remote exceptions caught while attempting to set a value per second.";

			public const string RemoteSetFailuresHelp = "Number of remote set attempts that failed to store a value.";

			public const string RemoteSetFailuresPerSecHelp = "Number of remote set attempts that failed to store a value per second.";

			public const string RemoteSetStoresHelp = "Number of remote set attempts that successfully stored a value.";

			public const string RemoteSetStoresPerSecHelp = "Number of remote set attempts that successfully stored a value per second.";

			public const string RemoteSetsHelp = "Number of remote set attempts.";

			public const string RemoteSetsPerSecHelp = "Number of remote set attempts per second.";

			/// <summary>
			/// This is the only pair here about the cache server failing to respond, rather than
			/// about a client request's result.
			/// </summary>
			public const string ServerConnectFailuresHelp = "Number of times cache server failed to respond while trying to make a connection.";

			public const string ServerConnectFailuresPerSecHelp = "Number of times cache server failed to respond while trying to make a connection per second.";
		}

		/// <summary>
		/// Help for job-handler counters. The first two describe current state; the rest are
		/// per-minute rates of jobs entering a given state.
		/// </summary>
		public class JobCounterHelp
		{
			public const string RunningJobsHelp = "The number of jobs currently running for a job handler.";

			/// <summary>
			/// This value is a percentage rather than a count.
			/// </summary>
			public const string JobUtilizationHelp = "The percentage of jobs utilization for a job handler.";

			public const string JobsDonePerMinHelp = "Number of Jobs put in a Done state per minute.";

			public const string JobsPostponedPerMinHelp = "Number of Jobs put in a Postponed state per minute.";

			public const string JobsErroredPerMinHelp = "Number of Jobs put in an Error state per minute.";

			public const string JobsCrashedPerMinHelp = "Number of Jobs put in a Crashed state per minute.";

			/// <summary>
			/// These three carry a short label instead of a full sentence.
			/// </summary>
			public const string JobsRestartedPerMinHelp = "Jobs Restarted/min.";

			public const string JobsStoppedPerMinHelp = "Jobs Stopped/min.";

			public const string JobsLimitedPerMinHelp = "Jobs Limited/min.";

			public const string JobsCloseFailuresPerMinHelp = "Number of jobs that failed to close per minute.";
		}

		/// <summary>
		/// Help for schedule counters: four per-minute rates about job-creation attempts and four
		/// current queue sizes.
		/// </summary>
		public class ScheduleCounterHelp
		{
			/// <summary>
			/// This counts every attempt, so it covers the created, errored and already-existing
			/// outcomes described by the next three entries.
			/// </summary>
			public const string SchedulesProcessedPerMinHelp = "Number of schedules per minute from which an attempt was made to create a job (whether successful, errored, or already existed).";

			public const string JobsCreatedPerMinHelp = "The number of jobs successfully created per minute.";

			public const string JobCreateErrorsPerMinHelp = "The number of errors per minute creating jobs.";

			public const string JobsAlreadyExistPerMinHelp = "The number of jobs already existing for a schedule per minute.";

			public const string QueuedAccountsHelp = "Number of accounts currently having schedules queued.";

			/// <summary>
			/// This total covers good and bad schedules together; the next two entries give each
			/// part.
			/// </summary>
			public const string QueuedSchedulesHelp = "Total number of schedules (good and bad) currently queued.";

			public const string QueuedGoodSchedulesHelp = "Number of good schedules currently queued.";

			public const string QueuedBadSchedulesHelp = "Number of bad schedules currently queued.";
		}

		/// <summary>
		/// Help for per-account counters. Every entry is a plain count with no rate suffix, and
		/// their wording matches the names in CounterNames.HarvestCounterNames entry for entry.
		/// </summary>
		public class AccountCounterHelp
		{
			public const string RunningJobsHelp = "The number of jobs currently running for the account.";

			public const string ItemsAddedHelp = "The number of items added for the Account.";

			public const string ItemsUpdatedHelp = "The number of items updated for the Account.";

			public const string ItemsRefreshedHelp = "The number of items refrehes for the Account.";

			public const string ItemsDroppedHelp = "The number of items dropped for the Account.";

			public const string ItemsRemovedHelp = "The number of items removed for the Account.";

			public const string PagesDownloadedHelp = "The number of pages downloaded for the Account.";
		}

		/// <summary>
		/// Help for messaging counters, in three parts: processing, receive queues and send queues.
		/// The queue entries give totals, per-second rates, average wait time and size statistics
		/// over all queues.
		/// </summary>
		public class MessageCounterHelp
		{
			public const string MessagesProcessedHelp = "Total number of messages processed.";

			public const string LongProcessingMessagesHelp = "Number of messages that took a long time to process.";

			public const string MessagesProcessedPerSecHelp = "Total number of messages processed per second.";

			/// <summary>
			/// This is an average time per message, unlike the count entries around it.
			/// </summary>
			public const string AverageProcessingTimeHelp = "Average amount of time it takes to process a message.";

			public const string MessagesReceivedHelp = "Total number of messages received.";

			public const string MessagesReceivedPerSecHelp = "Number of messages received per second.";

			/// <summary>
			/// This counts queues, not messages; the size entries further down count the messages
			/// in them.
			/// </summary>
			public const string ReceiveQueueCountHelp = "Number of receive queues currently in the receive queue collection.";

			public const string ConcurrentRequestsHelp = "Number of concurrent requests being processed.";

			public const string ReceiveQueueAverageTimeHelp = "Average amount of time a message spends sitting in a receive queue waiting to be processed.";

			public const string ReceiveQueueDiscardedHelp = "Number of messages received but discarded because the receive queue for the sender was full.";

			public const string ReceiveQueueDiscardedPerSecHelp = "Number of messages received but discarded per second.";

			public const string ReceiveQueueDuplicatesHelp = "Number of messages received but were duplicates of messages already received and processed.";

			public const string ReceiveQueueDuplicatesPerSecHelp = "Number of messages received but were duplicates per second.";

			/// <summary>
			/// Skipped messages are recognised from gaps in the source index numbers, as the text
			/// states.
			/// </summary>
			public const string ReceiveQueueSkippedHelp = "Number of messages not sent as determined by the source index skipping numbers.";

			public const string ReceiveQueueSkippedPerSecHelp = "Number of messages not sent per second.";

			/// <summary>
			/// These five size entries summarize current lengths across all receive queues:
			/// average, maximum, median, minimum and total.
			/// </summary>
			public const string ReceiveQueueSizeAverageHelp = "Average number of messages currently waiting in a receive queue.";

			public const string ReceiveQueueSizeMaxHelp = "Number of messages currently waiting in the receive queue with the most number of messages in it.";

			public const string ReceiveQueueSizeMedianHelp = "Median of the number of messages currently waiting in the receive queues.";

			public const string ReceiveQueueSizeMinHelp = "Number of messages currently waiting in the receive queue with the least number of messages in it.";

			public const string ReceiveQueueSizeTotalHelp = "Number of messages currently waiting in all receive queues.";

			/// <summary>
			/// The send-queue entries mirror the receive-queue ones and add given-up and retried
			/// messages.
			/// </summary>
			public const string MessagesSentHelp = "Total number of messages sent.";

			public const string MessagesSentPerSecHelp = "Number of messages sent per second.";

			public const string SendQueueCountHelp = "Number of send queues currently in the send queue collection.";

			public const string SendQueueAverageTimeHelp = "Average amount of time a message spends sitting in a send queue waiting to be sent.";

			public const string SendQueueDiscardedHelp = "Total number of messages an application wanted to send but were discarded because the send queue to the destination was full.";

			public const string SendQueueDiscardedPerSecHelp = "Number of messages discaded per second.";

			public const string SendQueueDuplicatesHelp = "Number of messages sent but were duplicates of messages already sent.";

			public const string SendQueueDuplicatesPerSecHelp = "Number of messages sent but were duplicates per second.";

			/// <summary>
			/// Given up applies to guaranteed messages after several failed send attempts. The
			/// retried entries count messages that failed at first but later got through.
			/// </summary>
			public const string SendQueueGivenUpHelp = "Total number of guaranteed messages an application wanted to send but were discarded because the send queue could not send them after trying several times.";

			public const string SendQueueGivenUpPerSecHelp = "Number of messages the send queue gave up sending per second.";

			public const string SendQueueRetriedHelp = "Number of messages that failed the first time but eventually succeeded.";

			public const string SendQueueRetriedPerSecHelp = "Number of messages retried per second.";

			public const string SendQueueSkippedHelp = "Number of messages not sent as determined by the source index skipping numbers.";

			public const string SendQueueSkippedPerSecHelp = "Number of messages not sent per second.";

			/// <summary>
			/// These are the same five size statistics as on the receive side, taken over all send
			/// queues.
			/// </summary>
			public const string SendQueueSizeAverageHelp = "Average number of messages curretly waiting in a send queue.";

			public const string SendQueueSizeMaxHelp = "Number of messages currently waiting in the send queue with the most number of messages in it.";

			public const string SendQueueSizeMedianHelp = "Median of the number of messages currently waiting in the send queues.";

			public const string SendQueueSizeMinHelp = "Number of messages currently waiting in the send queue with the least numnber of messages in it.";

			public const string SendQueueSizeTotalHelp = "Number of messages currently waiting in all send queues.";
		}

		/// <summary>
		/// Help for CPU-based throttling: a windowed CPU percentage, a bottom and a top threshold,
		/// and the throttling percentage being applied.
		/// </summary>
		public class ThrottlingCounterHelp
		{
			public const string CpuPercentHelp = "The percentage of CPU calculated from with window samples.";

			/// <summary>
			/// Throttling backs off at the bottom value and increases at the top value, so these
			/// two texts define the band between them.
			/// </summary>
			public const string ThrottlingCpuBottomHelp = "The percentage of CPU from the window sample at which throttling backs off.";

			public const string ThrottlingCpuTopHelp = "The percentage of CPU from the window sample at which throttling is increased.";

			public const string ThrottlingPercentHelp = "The percentage of throttling being applied to processes.";
		}

		/// <summary>
		/// Help for setting lookups. These texts are short labels identical to the counter names in
		/// CounterNames.SettingCounterNames.
		/// </summary>
		public class SettingCounterHelp
		{
			public const string CachedExpiredHelp = "Setting Cached Expired";

			public const string CachedExpiredPerSecHelp = "Setting Cached Expired/sec";

			public const string CachedValidHelp = "Setting Cached Valid";

			public const string CachedValidPerSecHelp = "Setting Cached Valid/sec";

			public const string GetsHelp = "Setting Gets";

			public const string GetsPerSecHelp = "Setting Gets/sec";

			public const string DatabaseFoundHelp = "Setting Database Found";

			public const string DatabaseFoundPerSecHelp = "Setting Database Found/sec";

			public const string DatabaseMissingHelp = "Setting Database Missing";

			public const string DatabaseMissingPerSecHelp = "Setting Database Missing/sec";

			public const string DatabaseUnavailableHelp = "Setting Database Unavailable";

			public const string DatabaseUnavailablePerSecHelp = "Setting Database Unavailable/sec";

			public const string DatabaseExceptionHelp = "Setting Database Exception";

			public const string DatabaseExceptionPerSecHelp = "Setting Database Exception/sec";

			/// <summary>
			/// The last two texts contain no spaces, exactly like their counter names.
			/// </summary>
			public const string CacheGetTimeHelp = "SettingCacheGetTime";

			public const string RequestExecutionTimeHelp = "SettingRequestExecutionTime";
		}

		/// <summary>
		/// Help for harvest throughput: per-day and per-minute rates for files, items and pages,
		/// one current queue size, and per-day capacity estimates. Several of the item entries
		/// share their wording with names in CounterNames.AccountCounterNames.
		/// </summary>
		public class HarvestCounterHelp
		{
			public const string FilesDownloadedPerDayHelp = "The number of files downloaded per day.";

			public const string FilesDownloadedPerMinHelp = "The number of files downloaded per minute.";

			public const string ItemsAddedPerDayHelp = "The number of items added to account databases per day.";

			public const string ItemsAddedPerMinHelp = "The number of items added to account databases per minute.";

			public const string ItemsDiscardedPerDayHelp = "The number of items discarded per day because they could not be added or updated in account databases.";

			public const string ItemsDiscardedPerMinHelp = "The number of items discarded per minute because they could not be added or updated in account databases.";

			/// <summary>
			/// This is the only current amount in the group; every other entry is a rate or an
			/// estimate.
			/// </summary>
			public const string ItemsQueuedHelp = "The number of items currently queued to be added to or updated in account databases.";

			public const string ItemsSamePerDayHelp = "The number of items per day that already existed in account databases and remained unchanged.";

			public const string ItemsSamePerMinHelp = "The number of items per minute that already existed in account databases and remained unchanged.";

			public const string ItemsUpdatedPerDayHelp = "The number of items updated in account databases per day.";

			public const string ItemsUpdatedPerMinHelp = "The number of items updated in account databases per minute.";

			/// <summary>
			/// Pages are counted three ways (anonymous, billed and standard), each per day and per
			/// minute.
			/// </summary>
			public const string PagesAnonymousPerDayHelp = "The number of pages anonymously downloaded per day.";

			public const string PagesAnonymousPerMinHelp = "The number of pages anonymously downloaded per minute.";

			public const string PagesBilledPerDayHelp = "The number of pages billed to accounts per day.";

			public const string PagesBilledPerMinHelp = "The number of pages billed to accounts per minute.";

			public const string StandardPagesPerDayHelp = "The number of standard pages downloaded per day.";

			public const string StandardPagesPerMinHelp = "The number of standard pages downloaded per minute.";

			/// <summary>
			/// The capacity entries estimate the daily rates when running at capacity, one for each
			/// per-day rate above.
			/// </summary>
			public const string CapacityFilesPerDayHelp = "The number of files estimated to be downloaded per day when at capacity.";

			public const string CapacityItemsAddedPerDayHelp = "The number of items estimated to be added to account databases per day when at capacity.";

			public const string CapacityItemsDiscardedPerDayHelp = "The number of items estimated to be discarded per day when at capacity.";

			public const string CapacityItemsSamePerDayHelp = "The number of items estimated to already exist and remain unchanged in account databases per day when at capacity.";

			public const string CapacityItemsUpdatedPerDayHelp = "The number of items estimated to be updated in account databases per day when at capacity.";

			public const string CapacityPagesAnonymousPerDayHelp = "The number of pages estimated to be anonymously downloaded per day when at capacity.";

			public const string CapacityPagesBilledPerDayHelp = "The number of pages estimated to be billed per day when at capacity.";

			public const string CapacityStandardPagesPerDayHelp = "The number of standard pages estimated to be downloaded per day when at capacity.";
		}
	}
}
