using System;
using System.Collections.Generic;
using System.Xml;

namespace TABS.MailCarrier.WebSDK.Approval
{
    /// <summary>A person's part in an approval step.</summary>
    public class ApprovalPerson
    {
        public enum AppRights
        {
            Approval = 1,
            Inform = 2,
            Deliver = 3,
            Filing = Approval,
            Referee = Inform,
            ChargeOfCirculation = Deliver,
        }
    }

    /// <summary>One person of an approval line: the step, the right, and who (or a caption).</summary>
    [Serializable]
    public class ApvLinePerson
    {
        public Guid Key { get; set; }
        public int StepNo { get; set; }
        public ApprovalPerson.AppRights AppRight { get; set; }
        public string Name { get; set; } = "";
        public string Department { get; set; } = "";
        public Guid DuId { get; set; }

        public string AppRightName
        {
            get { return AppRight.ToString(); }
        }
    }

    /// <summary>
    /// An approval line: numbered steps, each of one or more persons; step 1 is the writer's.
    /// Kept as XML: &lt;apvline&gt;&lt;person key step right name dept duid/&gt;...&lt;/apvline&gt;.
    /// </summary>
    [Serializable]
    public class ApvLineManager
    {
        private readonly List<ApvLinePerson> _persons = new List<ApvLinePerson>();

        public ApvLineManager()
        {
        }

        /// <summary>A line read from its XML; none or empty XML gives an empty line.</summary>
        public ApvLineManager(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("person"))
            {
                _persons.Add(new ApvLinePerson
                {
                    Key = new Guid(e.GetAttribute("key")),
                    StepNo = int.Parse(e.GetAttribute("step")),
                    AppRight = (ApprovalPerson.AppRights)int.Parse(e.GetAttribute("right")),
                    Name = e.GetAttribute("name"),
                    Department = e.GetAttribute("dept"),
                    DuId = e.GetAttribute("duid") == "" ? Guid.Empty : new Guid(e.GetAttribute("duid")),
                });
            }
        }

        /// <summary>The persons by step, in the order they were added within a step.</summary>
        public List<ApvLinePerson> ApvLineData
        {
            get
            {
                var sorted = new List<ApvLinePerson>(_persons);
                for (int i = 1; i < sorted.Count; i++)
                {
                    // Insertion sort: stable, so persons of one step keep their order.
                    ApvLinePerson p = sorted[i];
                    int j = i - 1;
                    for (; j >= 0 && sorted[j].StepNo > p.StepNo; j--) sorted[j + 1] = sorted[j];
                    sorted[j + 1] = p;
                }
                return sorted;
            }
        }

        private int LastStep
        {
            get
            {
                int last = 0;
                foreach (ApvLinePerson p in _persons) last = Math.Max(last, p.StepNo);
                return last;
            }
        }

        private ApvLinePerson Find(string key)
        {
            return _persons.Find(p => p.Key.ToString().Equals(key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Step 1: the writer, who approves the draft.</summary>
        public void SetWriter(string label, string department, Guid duId)
        {
            _persons.RemoveAll(p => p.StepNo == 1);
            _persons.Add(new ApvLinePerson { Key = Guid.NewGuid(), StepNo = 1, AppRight = ApprovalPerson.AppRights.Approval, Name = label, Department = department, DuId = duId });
        }

        /// <summary>A new last step with one approver still to be chosen.</summary>
        public void AddApvLine()
        {
            _persons.Add(new ApvLinePerson { Key = Guid.NewGuid(), StepNo = LastStep + 1, AppRight = ApprovalPerson.AppRights.Approval });
        }

        /// <summary>Takes away the last step, but never the writer's.</summary>
        public void DeleteApvLine()
        {
            int last = LastStep;
            if (last > 1) _persons.RemoveAll(p => p.StepNo == last);
        }

        /// <summary>Another person in an existing step.</summary>
        public void AddPerson(int step, ApprovalPerson.AppRights right)
        {
            if (step < 1 || step > LastStep) return;
            _persons.Add(new ApvLinePerson { Key = Guid.NewGuid(), StepNo = step, AppRight = right });
        }

        /// <summary>Removes a person; a step left empty closes up, the later ones move down.</summary>
        public void Remove(Guid key)
        {
            ApvLinePerson person = _persons.Find(p => p.Key == key);
            if (person == null) return;
            _persons.Remove(person);
            if (!_persons.Exists(p => p.StepNo == person.StepNo))
            {
                foreach (ApvLinePerson p in _persons)
                {
                    if (p.StepNo > person.StepNo) p.StepNo--;
                }
            }
        }

        /// <summary>A caption in place of a person (e.g. "team leader").</summary>
        public void SetName(string key, string caption)
        {
            ApvLinePerson person = Find(key);
            if (person == null) return;
            person.Name = caption;
            person.Department = "";
            person.DuId = Guid.Empty;
        }

        public void SetPerson(string key, string name, string department, string duId)
        {
            ApvLinePerson person = Find(key);
            if (person == null) return;
            Guid id;
            person.Name = name;
            person.Department = department;
            person.DuId = Guid.TryParse(duId, out id) ? id : Guid.Empty;
        }

        public string GetXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("apvline");
            doc.AppendChild(root);
            foreach (ApvLinePerson p in ApvLineData)
            {
                XmlElement e = doc.CreateElement("person");
                e.SetAttribute("key", p.Key.ToString());
                e.SetAttribute("step", p.StepNo.ToString());
                e.SetAttribute("right", ((int)p.AppRight).ToString());
                e.SetAttribute("name", p.Name);
                e.SetAttribute("dept", p.Department);
                e.SetAttribute("duid", p.DuId == Guid.Empty ? "" : p.DuId.ToString());
                root.AppendChild(e);
            }
            return doc.OuterXml;
        }
    }
}
