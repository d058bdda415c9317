/*
 * Holds combo options as rows, each with the value at ValueIndex and the display text at
 * DisplayValueIndex.
 */
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	public class ControlConfig
    {
        public IList<List<string>> ComboOptions { get; set; }
        public const int ValueIndex = 0;
        public const int DisplayValueIndex = 1;
    }
}
