/*
 * Pairs a file id with display text; NoFileId marks the "play from beginning" entry that
 * PlayCommandSource puts first.
 */
namespace ZaldeDex.SchedulerWPF.Commands
{
    public class FileData
    {
        public const decimal NoFileId = -1m;

        public decimal FileId { get; set; }

        public string Text { get; set; }
    }
}
