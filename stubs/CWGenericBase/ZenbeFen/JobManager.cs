// Stand-in for the iDTM job manager: asynchronous jobs run step by step by their executor.
using System.Threading;

namespace ZenbeFen.JobManager
{
    public enum enumPriority
    {
        High
    }

    /// <summary>
    /// running: the executor is at work; active: the job waits until it is woken up; awake: it
    /// was woken up and runs its next step; done and failed end the job.
    /// </summary>
    public enum enumStatus
    {
        running,
        active,
        awake,
        done,
        failed
    }

    public delegate bool delAsyncJobExecute(clsAsyncJob uAsyncJob, bool bSynchronous);

    public class clsAsyncJob
    {
        public clsAsyncJob(enumPriority priority, int intervalMs, string jobName, delAsyncJobExecute executor)
        {
            Priority = priority;
            IntervalMs = intervalMs;
            Name = jobName;
            Executor = executor;
        }

        public readonly enumPriority Priority;
        public readonly int IntervalMs;
        public readonly string Name;
        public readonly delAsyncJobExecute Executor;

        public enumStatus Status
        {
            get { lock (_Sync) { return _Status; } }
        }

        public int ErrorCode { get; private set; }
        public string ErrorText { get; private set; }

        public bool ChangeStatus(enumStatus status)
        {
            lock (_Sync)
            {
                _Status = status;
                Monitor.PulseAll(_Sync);
            }
            return true;
        }

        /// <summary>
        /// Wakes a waiting job up for its next step.
        /// </summary>
        public void Awake()
        {
            ChangeStatus(enumStatus.awake);
        }

        public void SetError(int code, string text)
        {
            ErrorCode = code;
            ErrorText = text;
        }

        /// <summary>
        /// Calls the executor until a step fails or a step ends without the job waiting; a waiting
        /// job is looked at again each interval until it is woken up.
        /// </summary>
        internal void Run()
        {
            while (true)
            {
                ChangeStatus(enumStatus.running);
                if (!Executor(this, false))
                {
                    ChangeStatus(enumStatus.failed);
                    return;
                }
                lock (_Sync)
                {
                    while (_Status == enumStatus.active)
                        Monitor.Wait(_Sync, IntervalMs);
                    if (_Status == enumStatus.running)
                    {
                        _Status = enumStatus.done;
                        return;
                    }
                }
            }
        }

        private readonly object _Sync = new object();
        private enumStatus _Status = enumStatus.running;
    }

    /// <summary>
    /// Runs each job it is given on a thread of its own and tells when a job has ended.
    /// </summary>
    public class clsJobManager
    {
        public event System.Action<clsAsyncJob> JobEnded;

        public bool AddJob(clsAsyncJob job)
        {
            return ThreadPool.QueueUserWorkItem(state =>
            {
                job.Run();
                JobEnded?.Invoke(job);
            });
        }
    }
}
