/*
 * Holds the counter names themselves, separate from the help texts in CounterHelp, as compile-time
 * string constants in nested classes by area. A rate name ends in /sec, /min or /day, and where a
 * total exists it uses the same words without that suffix. Because const values are copied into
 * callers at build time, a renamed constant takes effect only in code rebuilt afterwards.
 */
namespace Utilities
{
	public class CounterNames
	{
		/// <summary>
		/// Cache counter names. All except the last three are per-second rates.
		/// </summary>
		public class CacheCounterNames
		{
			/// <summary>
			/// Seven lease names, all per-second rates.
			/// </summary>
			public const string LeasesAuthorizedPerSec = "Leases Authorized/sec";

			public const string LeasesContinuedPerSec = "Leases Continued/sec";

			public const string LeasesExpiredPerSec = "Leases Expired/sec";

			public const string LeasesIssuedPerSec = "Leases Issued/sec";

			public const string LeasesMissingPerSec = "Leases Missing/sec";

			public const string LeasesObsoletePerSec = "Leases Obsolete/sec";

			public const string LeasesSubvertedPerSec = "Leases Subverted/sec";

			/// <summary>
			/// Gets, removes and sets each have an overall rate followed by their outcome rates.
			/// </summary>
			public const string GetsPerSec = "Gets/sec";

			public const string GetHitsPerSec = "Get Hits/sec";

			public const string GetMissesPerSec = "Get Misses/sec";

			public const string GetRetriesPerSec = "Get Retries/sec";

			public const string OperationsPerSec = "Operations/sec";

			public const string RemovesPerSec = "Removes/sec";

			public const string RemoveHitsPerSec = "Remove Hits/sec";

			public const string RemoveMissesPerSec = "Remove Misses/sec";

			public const string RemoveExpiresPerSec = "Remove Expires/sec";

			public const string SetsPerSec = "Sets/sec";

			public const string SetStoresPerSec = "Set Stores/sec";

			public const string SetErrorsPerSec = "Set Errors/sec";

			/// <summary>
			/// These three are current amounts rather than rates.
			/// </summary>
			public const string Entries = "Entries";

			public const string Trims = "Trims";

			public const string EstimatedSizeMb = "Estimated Size (MB)";
		}

		/// <summary>
		/// Local and remote cache names come in total and /sec pairs that differ only by the
		/// suffix.
		/// </summary>
		public class LocalCacheCounterNames
		{
			public const string LocalCacheGets = "Local Cache Gets";

			public const string LocalCacheGetsPerSec = "Local Cache Gets/sec";

			public const string LocalCacheGetHits = "Local Cache Get Hits";

			public const string LocalCacheGetHitsPerSec = "Local Cache Get Hits/sec";

			public const string LocalCacheGetMisses = "Local Cache Get Misses";

			public const string LocalCacheGetMissesPerSec = "Local Cache Get Misses/sec";

			/// <summary>
			/// Local set outcomes are named Hits and Misses here, while the matching texts in
			/// CounterHelp.LocalCacheCounterHelp speak of stores and failures.
			/// </summary>
			public const string LocalCacheSetHits = "Local Cache Set Hits";

			public const string LocalCacheSetHitsPerSec = "Local Cache Set Hits/sec";

			public const string LocalCacheSetMisses = "Local Cache Set Misses";

			public const string LocalCacheSetMissesPerSec = "Local Cache Set Misses/sec";

			public const string LocalCacheSets = "Local Cache Sets";

			public const string LocalCacheSetsPerSec = "Local Cache Sets/sec";

			public const string RemoteClientsUnavailable = "Remote Clients Unavailable";

			public const string RemoteClientsUnavailablePerSec = "Remote Clients Unavailable/sec";

			public const string RemoteGetExceptions = "Remote Get Exceptions";

			public const string RemoteGetExceptionsPerSec = "Remote Get Exceptions/sec";

			public const string RemoteGetHits = "Remote Get Hits";

			public const string RemoteGetHitsPerSec = "Remote Get Hits/sec";

			public const string RemoteGetMisses = "Remote Get Misses";

			public const string RemoteGetMissesPerSec = "Remote Get Misses/sec";

			public const string RemoteGets = "Remote Gets";

			public const string RemoteGetsPerSec = "Remote Gets/sec";

			public const string RemoteSetExceptions = "Remote Set Exceptions";

			public const string RemoteSetExceptionsPerSec = "Remote Set Exceptions/sec";

			public const string RemoteSetMisses = "Remote Set Misses";

			public const string RemoteSetMissesPerSec = "Remote Set Misses/sec";

			public const string RemoteSetHits = "Remote Set Hits";

			public const string RemoteSetHitsPerSec = "Remote Set Hits/sec";

			public const string RemoteSets = "Remote Sets";

			public const string RemoteSetsPerSec = "Remote Sets/sec";

			/// <summary>
			/// This is the last pair and the only one that starts with neither Local nor Remote.
			/// </summary>
			public const string NoCacheResponse = "No Cache Response";

			public const string NoCacheResponsePerSec = "No Cache Response/sec";
		}

		/// <summary>
		/// Job names: two current values, followed by per-minute rates of jobs entering each state.
		/// </summary>
		public class JobCounterNames
		{
			public const string JobsRunning = "Jobs Running";

			/// <summary>
			/// This value is a percentage, according to
			/// CounterHelp.JobCounterHelp.JobUtilizationHelp.
			/// </summary>
			public const string JobsUtilization = "Jobs Utilization";

			public const string JobsCanceledPerMin = "Jobs Canceled/min";

			public const string JobsDonePerMin = "Jobs Done/min";

			public const string JobsPostponedPerMin = "Jobs Postponed/min";

			public const string JobsErroredPerMin = "Jobs Errored/min";

			public const string JobsCrashedPerMin = "Jobs Crashed/min";

			public const string JobsRestartedPerMin = "Jobs Restarted/min";

			public const string JobsStoppedPerMin = "Jobs Stopped/min";

			public const string JobsLimitedPerMin = "Jobs Limited/min";

			public const string JobsCloseFailuresPerMin = "Jobs Close Failures/min";
		}

		/// <summary>
		/// Schedule names. The four create names are /min rates, and the queue names are current
		/// values.
		/// </summary>
		public class ScheduleCounterNames
		{
			/// <summary>
			/// This counts all creation attempts; according to the matching help text, the next
			/// three names split it by outcome.
			/// </summary>
			public const string CreatesPerMin = "Creates/min";

			public const string CreateSuccessesPerMin = "Create Successes/min";

			public const string CreateErrorsPerMin = "Create Errors/min";

			public const string CreateExistsPerMin = "Create Exists/min";

			public const string QueuedAccounts = "Queued Accounts";

			public const string QueuedSchedules = "Queued Schedules";

			public const string QueuedSchedulesGood = "Queued Schedules Good";

			public const string QueuedSchedulesBad = "Queued Schedules Bad";
		}

		/// <summary>
		/// Harvest names, all plain totals with no rate suffix. Their wording matches
		/// CounterHelp.AccountCounterHelp entry for entry.
		/// </summary>
		public class HarvestCounterNames
		{
			public const string HarvestJobsRunning = "Harvest Jobs Running";

			public const string HarvestItemsAdded = "Harvest Items Added";

			public const string HarvestItemsUpdated = "Harvest Items Updated";

			public const string HarvestItemsRefreshed = "Harvest Items Refreshed";

			public const string HarvestItemsDropped = "Harvest Items Dropped";

			public const string HarvestItemsRemoved = "Harvest Items Removed";

			public const string HarvestPagesDownloaded = "Harvest Pages Downloaded";
		}

		/// <summary>
		/// Messaging names, grouped as processing, receive queue and send queue. The discarded,
		/// duplicated and skipped counts, and on the send side also given up and retried, each have
		/// a /sec twin, and five size statistics close each queue group.
		/// </summary>
		public class MessageCounterNames
		{
			public const string MessagesProcessed = "Messages Processed";

			public const string MessagesProcessedLongTime = "Messages Processed Long Time";

			public const string MessagesProcessedPerSec = "Messages Processed/sec";

			/// <summary>
			/// This is a time average, not a count.
			/// </summary>
			public const string ProcessingAverageMessageTime = "Processing Average Message Time";

			public const string MessagesReceived = "Messages Received";

			public const string MessagesReceivedPerSec = "Messages Received/sec";

			public const string ReceiveQueueCount = "Receive Queue Count";

			/// <summary>
			/// The matching help text describes this as requests being processed concurrently.
			/// </summary>
			public const string ReceiveQueueConcurrent = "Receive Queue Concurrent";

			public const string ReceiveQueueMessagesAverageTime = "Receive Queue Messages Average Time";

			public const string ReceiveQueueMessagesDiscarded = "Receive Queue Messages Discarded";

			public const string ReceiveQueueMessagesDiscardedPerSec = "Receive Queue Messages Discarded/sec";

			public const string ReceiveQueueMessagesDuplicated = "Receive Queue Messages Duplicated";

			public const string ReceiveQueueMessagesDuplicatedPerSec = "Receive Queue Messages Duplicated/sec";

			public const string ReceiveQueueMessagesSkipped = "Receive Queue Messages Skipped";

			public const string ReceiveQueueMessagesSkippedPerSec = "Receive Queue Messages Skipped/sec";

			/// <summary>
			/// Average, maximum, median, minimum and total over the current receive-queue lengths.
			/// </summary>
			public const string ReceiveQueueSizeAverage = "Receive Queue Size Average";

			public const string ReceiveQueueSizeMax = "Receive Queue Size Max";

			public const string ReceiveQueueSizeMedian = "Receive Queue Size Median";

			public const string ReceiveQueueSizeMin = "Receive Queue Size Min";

			public const string ReceiveQueueSizeTotal = "Receive Queue Size Total";

			public const string MessagesSent = "Messages Sent";

			public const string MessagesSentPerSec = "Messages Sent/sec";

			/// <summary>
			/// The send group repeats the receive layout and adds Given Up and Retried.
			/// </summary>
			public const string SendQueueCount = "Send Queue Count";

			public const string SendQueueMessagesAverageTime = "Send Queue Messages Average Time";

			public const string SendQueueMessagesDiscarded = "Send Queue Messages Discarded";

			public const string SendQueueMessagesDiscardedPerSec = "Send Queue Messages Discarded/sec";

			public const string SendQueueMessagesDuplicated = "Send Queue Messages Duplicated";

			public const string SendQueueMessagesDuplicatedPerSec = "Send Queue Messages Duplicated/sec";

			public const string SendQueueMessagesGivenUp = "Send Queue Messages Given Up";

			public const string SendQueueMessagesGivenUpPerSec = "Send Queue Messages Given Up/sec";

			public const string SendQueueMessagesRetried = "Send Queue Messages Retried";

			public const string SendQueueMessagesRetriedPerSec = "Send Queue Messages Retried/sec";

			public const string SendQueueMessagesSkipped = "Send Queue Messages Skipped";

			public const string SendQueueMessagesSkippedPerSec = "Send Queue Messages Skipped/sec";

			public const string SendQueueSizeAverage = "Send Queue Size Average";

			public const string SendQueueSizeMax = "Send Queue Size Max";

			public const string SendQueueSizeMedian = "Send Queue Size Median";

			public const string SendQueueSizeMin = "Send Queue Size Min";

			public const string SendQueueSizeTotal = "Send Queue Size Total";
		}

		/// <summary>
		/// Throttling names: the measured CPU percentage, the bottom and top of the CPU range, and
		/// the throttling applied.
		/// </summary>
		public class ThrottlingCounterNames
		{
			public const string CpuPercent = "Cpu Percent";

			public const string ThrottlingCpuRangeBottom = "Throttling Cpu Range Bottom";

			public const string ThrottlingCpuRangeTop = "Throttling Cpu Range Top";

			public const string ThrottlingPercent = "Throttling Percent";
		}

		/// <summary>
		/// Setting names, each a total with a /sec twin, except the last two, which are written
		/// without spaces.
		/// </summary>
		public class SettingCounterNames
		{
			public const string SettingCachedExpired = "Setting Cached Expired";

			public const string SettingCachedExpiredPerSec = "Setting Cached Expired/sec";

			public const string SettingCachedValid = "Setting Cached Valid";

			public const string SettingCachedValidPerSec = "Setting Cached Valid/sec";

			public const string SettingGets = "Setting Gets";

			public const string SettingGetsPerSec = "Setting Gets/sec";

			public const string SettingDatabaseFound = "Setting Database Found";

			public const string SettingDatabaseFoundPerSec = "Setting Database Found/sec";

			public const string SettingDatabaseMissing = "Setting Database Missing";

			public const string SettingDatabaseMissingPerSec = "Setting Database Missing/sec";

			public const string SettingDatabaseUnavailable = "Setting Database Unavailable";

			public const string SettingDatabaseUnavailablePerSec = "Setting Database Unavailable/sec";

			public const string SettingDatabaseException = "Setting Database Exception";

			public const string SettingDatabaseExceptionPerSec = "Setting Database Exception/sec";

			/// <summary>
			/// These equal the matching CounterHelp.SettingCounterHelp texts character for
			/// character.
			/// </summary>
			public const string SettingCacheGetTime = "SettingCacheGetTime";

			public const string SettingRequestExecutionTime = "SettingRequestExecutionTime";
		}

		/// <summary>
		/// Account names: per-day and per-minute rates, one current queue size, and per-day
		/// capacity estimates for the five daily rates.
		/// </summary>
		public class AccountCounterNames
		{
			public const string ItemsAddedPerDay = "Items Added/day";

			public const string ItemsAddedPerMin = "Items Added/min";

			public const string ItemsDiscardedPerDay = "Items Discarded/day";

			public const string ItemsDiscardedPerMin = "Items Discarded/min";

			/// <summary>
			/// This is the only name here with no rate suffix.
			/// </summary>
			public const string ItemsQueued = "Items Queued";

			public const string ItemsSamePerDay = "Items Same/day";

			public const string ItemsSamePerMin = "Items Same/min";

			public const string ItemsUpdatedPerDay = "Items Updated/day";

			public const string ItemsUpdatedPerMin = "Items Updated/min";

			public const string PagesDownloadedPerDay = "Pages Downloaded/day";

			public const string PagesDownloadedPerMin = "Pages Downloaded/min";

			/// <summary>
			/// The capacity names exist only per day, one for each daily rate above.
			/// </summary>
			public const string CapacityItemsAddedPerDay = "Capacity Items Added/day";

			public const string CapacityItemsDiscardedPerDay = "Capacity Items Discarded/day";

			public const string CapacityItemsSamePerDay = "Capacity Items Same/day";

			public const string CapacityItemsUpdatedPerDay = "Capacity Items Updated/day";

			public const string CapacityPagesDownloadedPerDay = "Capacity Pages Downloaded/day";
		}
	}
}
