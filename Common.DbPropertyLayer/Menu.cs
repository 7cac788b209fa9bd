/*
 * Holds one menu entry as an area, controller and action, with a title, the role allowed to see it
 * and an optional menu id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Menu
    {
        public string Area { get; set; }
        public string Action { get; set; }
        public string Controller { get; set; }
        public string Title { get; set; }
        public string RoleName { get; set; }
        public int? MenuId { get; set; }
    }
}
