/*
 * Checks how JobCostBoxHelper narrows and selects boxes across levels of a job cost tree.
 * NewHelper builds three levels, 1→11→111 and 2→21/22→211/221, each ending with the -1
 * placeholder. Show flattens the helper's result into one string, so each test compares a whole
 * selection at once.
 */
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model.SmartTimesheet;
using Xunit;

namespace DalroLio.Tests.Core
{
    public class JobCostBoxHelperTests
    {
        // Three levels; each box's id starts with its parent's id and every level ends with the -1 placeholder.
        private static JobCostBoxHelper NewHelper()
        {
            // Appends the -1 placeholder to the end of every level, after the real boxes.
            JobCostBoxLevel Level(params (int id, int? parent)[] boxes) => new JobCostBoxLevel
            {
                JobCostBoxes = boxes.Select(b => new JobCostBox { Id = b.id, ParentId = b.parent })
                    .Append(new JobCostBox { Id = -1 }).ToList()
            };
            // Top-level boxes have parent 0; box 2 has two children, so a choice of 2 must narrow
            // the lower levels.
            return new JobCostBoxHelper(new List<JobCostBoxLevel>
            {
                Level((1, 0), (2, 0)),
                Level((11, 1), (21, 2), (22, 2)),
                Level((111, 11), (211, 21), (221, 22))
            });
        }

        // Each level as "box ids:selected id", levels separated by "|".
        private static string Show(List<JobCostBoxLevel> levels)
        {
            // A null selected id prints as nothing after the colon.
            return string.Join("|", levels.Select(l => string.Join(",", l.JobCostBoxes.Select(b => b.Id)) + ":" + l.SelectedJobCostBoxId));
        }

        [Fact]
        public void FilterJobCostBoxSelectionById_ShowsChildrenOfTheChosenBoxBelowIt()
        {
            // Choosing 2 leaves the top level as it was with no selection. The next level shows
            // 2's children with the placeholder selected, and the level below follows 21, the
            // first of them, showing only 211.
            Assert.Equal("1,2,-1:|21,22,-1:-1|211,-1:-1", Show(NewHelper().FilterJobCostBoxSelectionById(2, 0)));
        }

        [Fact]
        public void FilterJobCostBoxSelectionById_RestoresBoxesHiddenByAnEarlierChoice()
        {
            var helper = NewHelper();
            // The helper keeps its state between calls; this first choice hides 11 and 111, and
            // the next call must bring them back from the full lists.
            helper.FilterJobCostBoxSelectionById(2, 0);

            Assert.Equal("1,2,-1:|11,-1:-1|111,-1:-1", Show(helper.FilterJobCostBoxSelectionById(1, 0)));
        }

        [Fact]
        public void GetDefaultJobCostBoxSelection_FollowsFirstBoxOfEachLevel()
        {
            // With nothing chosen, every level selects the placeholder and the lower levels follow
            // the first box of the level above: 1, then 11, then 111.
            Assert.Equal("1,2,-1:-1|11,-1:-1|111,-1:-1", Show(NewHelper().GetDefaultJobCostBoxSelection()));
        }

        [Fact]
        public void GetJobCostBoxSelectionWithId_SelectsTheSavedBoxAndItsParents()
        {
            // The saved box 211 is selected together with its parent 21 and grandparent 2, and the
            // middle level lists every child of 2.
            Assert.Equal("1,2,-1:2|21,22,-1:21|211,-1:211", Show(NewHelper().GetJobCostBoxSelectionWithId(211)));
        }

        [Fact]
        public void GetJobCostBoxSelectionWithId_TopLevelBoxMayHaveNoParent()
        {
            var helper = new JobCostBoxHelper(new List<JobCostBoxLevel>
            {
                new JobCostBoxLevel { JobCostBoxes = new List<JobCostBox> { new JobCostBox { Id = 1 }, new JobCostBox { Id = -1 } } },
                new JobCostBoxLevel { JobCostBoxes = new List<JobCostBox> { new JobCostBox { Id = 11, ParentId = 1 }, new JobCostBox { Id = -1 } } }
            });

            // The top box here has a null ParentId rather than 0, and the walk up from 11 still
            // selects it.
            Assert.Equal("1,-1:1|11,-1:11", Show(helper.GetJobCostBoxSelectionWithId(11)));
        }
    }
}
