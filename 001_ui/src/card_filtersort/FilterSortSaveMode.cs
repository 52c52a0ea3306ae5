/*
 * Numbers filter-sort save modes from Filter at 0 to ex_filter_type at 5.
 */
namespace card_filtersort {
/*
 * FilterSortSaveMode
 */
public enum FilterSortSaveMode : int
{
	Filter,
	Group,
	Sort,
	filter_type,
	filter_type2,
	ex_filter_type,
};
}
