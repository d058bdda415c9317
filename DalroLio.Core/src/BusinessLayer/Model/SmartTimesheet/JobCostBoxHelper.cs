using System.Collections.Generic;
using System.Linq;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    /// <summary>
    /// Holds the full cost box levels alongside a working copy. Filtering only changes the copy, so
    /// the full lists stay available to filter again.
    /// </summary>
    public class JobCostBoxHelper
    {
        private List<JobCostBoxLevel> filteredJobCostBoxLevels;

        private List<JobCostBoxLevel> jobCostBoxLevels;

        /// <summary>
        /// The list passed in is kept by reference and read again on each filter, so it must not be
        /// changed afterwards.
        /// </summary>
        public JobCostBoxHelper(List<JobCostBoxLevel> jobCostBoxLevels)
        {
            this.jobCostBoxLevels = jobCostBoxLevels;

            this.filteredJobCostBoxLevels = new List<JobCostBoxLevel>();

            DeepCopyJobCostLevels();
        }

        /// <summary>
        /// A utility function that filters only the job cost boxes by its level
        /// belonging to a parent job cost box.
        ///
        /// The updated result should be consumed by the user interface to update
        /// the job cost box selection options.
        /// </summary>
        /// <param name="parentJobCostBoxId">the parent job cost box</param>
        /// <param name="sectionIndex">the parent job cost box level</param>
        /// <returns>the updated and filtered job cost levels</returns>
        public List<JobCostBoxLevel> FilterJobCostBoxSelectionById(int? parentJobCostBoxId, int sectionIndex)
        {
            // Levels at sectionIndex and above stay as they are. Only the levels below the chosen
            // level get filtered again.
            sectionIndex++; //increment to the next level

            // Works down the levels in order. Each level's first remaining box becomes the parent
            // used for the next level.
            for (; sectionIndex < this.filteredJobCostBoxLevels.Count; sectionIndex++)
            {
                // A null parent, as used for the default selection, leaves the working lists
                // unfiltered.
                if (parentJobCostBoxId != null)
                {
                    // Filters from the full list, not the working copy, so a box hidden earlier
                    // can come back. The -1 placeholder always survives.
                    List <JobCostBox> filteredJobCostBoxes = jobCostBoxLevels[sectionIndex].JobCostBoxes
                        .Where(n => n.ParentId == parentJobCostBoxId || n.Id == -1).ToList();

                    this.filteredJobCostBoxLevels[sectionIndex].JobCostBoxes = new List<JobCostBox>(filteredJobCostBoxes);
                }

                JobCostBox selectFirstJobCostBox = this.filteredJobCostBoxLevels[sectionIndex].JobCostBoxes.FirstOrDefault();

                // An empty level sends -1 down as the parent, so the levels below keep only their
                // -1 placeholders.
                parentJobCostBoxId = selectFirstJobCostBox == null ? -1 : selectFirstJobCostBox.Id;

                // Every level below is reset to the -1 placeholder rather than to the first box.
                this.filteredJobCostBoxLevels[sectionIndex].SelectedJobCostBoxId = -1;
            }

            return this.filteredJobCostBoxLevels;
        }

        /// <summary>
        /// Starting at -1 means every level is walked, starting from level 0.
        /// </summary>
        public List<JobCostBoxLevel> GetDefaultJobCostBoxSelection()
        {
            return FilterJobCostBoxSelectionById(null, -1);
        }

        /// <summary>
        /// Walks from the deepest level up. At each level it picks out the box with the given id,
        /// shows its siblings and selects it, then moves on to its parent id. Every level must
        /// contain the id being looked for, or a null reference is thrown; a top-level box may
        /// have no ParentId.
        /// </summary>
        public List<JobCostBoxLevel> GetJobCostBoxSelectionWithId(int jobCostBoxId)
        {
            JobCostBox tmpCostBox;

            for (int i = this.jobCostBoxLevels.Count() - 1; i >= 0; i--)
            {
                IList<JobCostBox> jobCostBoxes = this.jobCostBoxLevels[i].JobCostBoxes;

                tmpCostBox = jobCostBoxes.Where(n => n.Id == jobCostBoxId).FirstOrDefault();

                this.filteredJobCostBoxLevels[i].JobCostBoxes = jobCostBoxes.Where(n => n.ParentId == tmpCostBox.ParentId || n.Id == -1).ToList();

                this.filteredJobCostBoxLevels[i].SelectedJobCostBoxId = tmpCostBox.Id;

                jobCostBoxId = tmpCostBox.ParentId ?? 0;
            }

            return this.filteredJobCostBoxLevels;
        }

        /// <summary>
        /// Copies only Id, Name and ParentId into new objects, so Code and CostBoxLevel are not
        /// carried over into the working lists.
        /// </summary>
        private void DeepCopyJobCostLevels()
        {
            foreach (JobCostBoxLevel tmpCostlevel in this.jobCostBoxLevels)
            {
                JobCostBoxLevel filteredJobCostBoxLevel = new JobCostBoxLevel
                {
                    Id = tmpCostlevel.Id,
                    Name = tmpCostlevel.Name
                };

                filteredJobCostBoxLevel.JobCostBoxes = new List<JobCostBox>();

                foreach (JobCostBox tmpCostBox in tmpCostlevel.JobCostBoxes)
                {
                    filteredJobCostBoxLevel.JobCostBoxes.Add(new JobCostBox
                    {
                        Id = tmpCostBox.Id,
                        Name = tmpCostBox.Name,
                        ParentId = tmpCostBox.ParentId
                    });
                }

                this.filteredJobCostBoxLevels.Add(filteredJobCostBoxLevel);
            }
        }
    }
}
