/*
 * Adds up materials from GATHER_MATERIAL messages into quest progress, listening only between
 * Start and Stop.
 */
namespace Elvevan.HM4
{
    public class GatherMaterialsQuestTask : CounterAbstractQuestTask
    {

        private MessageBus messageBus;

        public GatherMaterialsQuestTask(int targetCount, MessageBus messageBus) : base(targetCount)
        {
            this.messageBus = messageBus;
        }

        public override void Start()
        {
            messageBus.Register("GATHER_MATERIAL", MessageHandler);
        }

        public override void Stop()
        {
            // Passes the same handler given to Register so that handler can be matched and
            // removed.
            messageBus.Unregister("GATHER_MATERIAL", MessageHandler);
        }

        private void MessageHandler(object[] obj)
        {
            // Each message must carry at least five boxed ints; for example 1, 0, 2, 0, 3 adds 6
            // to progress.
            int sum = (int)obj[0] + (int)obj[1] + (int)obj[2] + (int)obj[3] + (int)obj[4];

            SetProgress(GetProgress() + sum);
        }
    }
}
