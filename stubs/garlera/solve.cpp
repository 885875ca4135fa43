// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// The search (a plain random local search, not a real solver), solve events and the log,
// solutions, intervals, collections, arrays, and the inconsistency (IIS).
#include "engine.h"

#include <fstream>
#include <sstream>

namespace hx {

// ---------------------------------------------------------------- solution

std::map<int, Val> Solution::allDecisions()
{
    std::map<int, Val> all;
    for (int id : opt->decisions()) {
        auto it = decisions.find(id);
        all[id] = it != decisions.end() ? it->second : defaultDecisionValue(*opt, id);
    }
    return all;
}

Evaluator& Solution::evaluate()
{
    if (dirty || !evaluator || evaluator->cache.size() != opt->nodes.size()) {
        evaluator = std::make_unique<Evaluator>(*opt, allDecisions());
        dirty = false;
    }
    return *evaluator;
}

const Val& Solution::value(int id)
{
    opt->node(id);
    return evaluate().get(id);
}

CollObj* Solution::decisionCollection(int id)
{
    auto& c = decisionCollections[id];
    if (!c) {
        c = std::make_shared<CollObj>();
        c->isSet = opt->node(id).op == O_SET;
        auto it = decisions.find(id);
        if (it != decisions.end()) c->items = it->second.c->items;
    }
    return c.get();
}

void Solution::setDecision(int id, const Val& v)
{
    if (v.t == T_COLL) {
        CollObj* c = decisionCollection(id);
        c->items = v.c->items;
        Val stable = v;
        stable.c = decisionCollections[id];
        decisions[id] = stable;
    } else {
        decisions[id] = v;
    }
    dirty = true;
}

void Solution::clear()
{
    decisions.clear();
    for (auto& c : decisionCollections) c.second->items.clear();
    dirty = true;
}

void* Solution::keep(const Val& v)
{
    if (v.t == T_ARR) { kept.push_back(v.a); return v.a.get(); }
    if (v.t == T_COLL) { kept.push_back(v.c); return v.c.get(); }
    return nullptr;
}

// ---------------------------------------------------------------- log

static void writeLog(Optimizer& opt, const std::string& line)
{
    if (opt.params.i("verbosity") <= 0) return;
    if (opt.logWriter) opt.logWriter(&opt, line.data(), (int) line.size(), opt.logUserData);
    Attr& file = opt.params.get("logFile");
    if (!file.null && !file.s.empty()) {
        std::ofstream out(file.s, std::ios::app);
        if (!out) fail(ERR_FILE, "Cannot write the log file '" + file.s + "'");
        out << line;
    }
}

// ---------------------------------------------------------------- search

namespace {

typedef std::chrono::steady_clock Clock;

struct Limits { int64_t iterations; int64_t seconds; int optimized; };

struct Search {
    Optimizer& opt;
    std::vector<int> constraints;
    bool events;
    std::mt19937_64 rng;
    Clock::time_point start = Clock::now();
    int64_t iterations = 0;
    std::vector<int> decisions;
    std::unique_ptr<Evaluator> current;
    std::vector<double> score;

    Search(Optimizer& o, std::vector<int> c, bool e)
        : opt(o), constraints(std::move(c)), events(e), rng((uint64_t) o.params.i("seed")), decisions(o.decisions())
    {
        current = std::make_unique<Evaluator>(opt, opt.solution.allDecisions());
        score = scoreOf(*current);
    }

    double elapsed() const { return std::chrono::duration<double>(Clock::now() - start).count(); }

    double violation(Evaluator& e)
    {
        double total = 0;
        for (int c : constraints) total += e.violation(c);
        return total;
    }

    // Total violation, then each objective turned into a value to minimize.
    std::vector<double> scoreOf(Evaluator& e)
    {
        std::vector<double> s{violation(e)};
        for (auto& o : opt.objectives) {
            const Val& v = e.get(o.id);
            s.push_back(v.numeric() ? (o.direction ? -v.num() : v.num()) : INFINITY);
        }
        return s;
    }

    bool noWorse(const std::vector<double>& candidate, int optimized)
    {
        for (size_t k = 0; k < candidate.size() && (int) k <= optimized + 1; ++k) {
            if (candidate[k] < score[k]) return true;
            if (candidate[k] > score[k]) return false;
        }
        return true;
    }

    bool thresholdsReached()
    {
        if (score[0] > 0) return false;
        bool any = false;
        for (size_t k = 0; k < opt.objectives.size(); ++k) {
            auto& o = opt.objectives[k];
            bool hasInt = o.intThreshold != 0, hasDbl = !std::isnan(o.dblThreshold);
            if (!hasInt && !hasDbl) continue;
            any = true;
            double threshold = hasDbl ? o.dblThreshold : (double) o.intThreshold;
            double value = o.direction ? -score[k + 1] : score[k + 1];
            if (o.direction ? value < threshold : value > threshold) return false;
        }
        return any;
    }

    int64_t uniform(int64_t lo, int64_t hi) { return std::uniform_int_distribution<int64_t>(lo, hi)(rng); }

    Val move(int id, const Val& v)
    {
        Node& n = opt.node(id);
        switch (n.op) {
        case O_BOOL: return Val::Int(v.i ? 0 : 1, true);
        case O_INT: {
            int64_t lb = opt.node(n.operands[0]).constant.i, ub = opt.node(n.operands[1]).constant.i;
            if (uniform(0, 1)) return Val::Int(uniform(lb, ub));
            int64_t step = uniform(1, 3);
            int64_t x = uniform(0, 1) ? (v.i > ub - step ? ub : v.i + step) : (v.i < lb + step ? lb : v.i - step);
            return Val::Int(x);
        }
        case O_FLOAT: {
            double lb = opt.node(n.operands[0]).constant.num(), ub = opt.node(n.operands[1]).constant.num();
            double x;
            if (std::isfinite(lb) && std::isfinite(ub) && uniform(0, 1))
                x = std::uniform_real_distribution<double>(lb, ub)(rng);
            else
                x = v.d + std::normal_distribution<double>(0, std::isfinite(ub - lb) ? (ub - lb) / 10 + 1e-9 : std::max(1.0, std::fabs(v.d)))(rng);
            return Val::Dbl(std::min(ub, std::max(lb, x)));
        }
        case O_LIST: case O_SET: {
            int64_t domain = opt.node(n.operands[0]).constant.i;
            Val r = v;
            r.c = std::make_shared<CollObj>(*v.c);
            auto& items = r.c->items;
            if (domain <= 0) return r;
            int64_t x = uniform(0, domain - 1);
            bool present = r.c->contains(x);
            int kind = (int) uniform(0, 2);
            if (n.op == O_SET || kind == 0 || items.size() < 2) {
                if (present) items.erase(std::find(items.begin(), items.end(), x));
                else items.insert(items.begin() + (n.op == O_SET ? items.size() : (size_t) uniform(0, (int64_t) items.size())), x);
            } else if (kind == 1) {
                std::swap(items[(size_t) uniform(0, (int64_t) items.size() - 1)], items[(size_t) uniform(0, (int64_t) items.size() - 1)]);
            } else {
                size_t from = (size_t) uniform(0, (int64_t) items.size() - 1);
                int64_t value = items[from];
                items.erase(items.begin() + from);
                items.insert(items.begin() + (size_t) uniform(0, (int64_t) items.size()), value);
            }
            return r;
        }
        default: {
            int64_t lo = opt.node(n.operands[0]).constant.i, hi = opt.node(n.operands[1]).constant.i;
            if (n.op == O_OPTINTERVAL && (v.iv.start > v.iv.end ? true : uniform(0, 3) == 0) && v.iv.start <= v.iv.end)
                return Val::Itv({0, -1});
            int64_t s = uniform(lo, hi);
            return Val::Itv({s, uniform(s, hi)});
        }
        }
    }

    void display()
    {
        std::ostringstream line;
        line << "  " << (int64_t) elapsed() << "s  " << iterations << " itr :";
        for (size_t k = 0; k < opt.objectives.size(); ++k)
            line << " obj" << k << " = " << current->get(opt.objectives[k].id).toString();
        line << "  violation " << fmtDouble(score[0]) << "\n";
        writeLog(opt, line.str());
    }

    bool stopped() { return opt.stopRequested || interruptPending(); }

    // Callbacks read the solution: it shows the search's current values when they fire.
    void notify(int type)
    {
        bool listened = false;
        for (auto& c : opt.callbacks) listened = listened || c.type == type;
        if (!listened) return;
        for (auto& d : current->decisions) opt.solution.setDecision(d.first, d.second);
        std::vector<CallbackEntry> callbacks = opt.callbacks;   // a callback may remove itself
        for (auto& c : callbacks) {
            if (interruptPending()) return;
            if (c.type == type) c.hook(&opt, type, c.userData);
        }
    }

    void run(const Limits& limits, int64_t totalIterations, double totalSeconds)
    {
        int64_t phaseStart = iterations;
        double phaseClock = elapsed();
        int64_t tickEvery = opt.params.i("iterationBetweenTicks");
        int64_t timeTick = opt.params.i("timeBetweenTicks"), displayEvery = opt.params.i("timeBetweenDisplays");
        double nextTick = phaseClock + timeTick, nextDisplay = phaseClock + displayEvery;
        while (!stopped() && !decisions.empty()) {
            if (iterations - phaseStart >= limits.iterations || iterations >= totalIterations) break;
            double now = elapsed();
            if ((limits.seconds > 0 && now - phaseClock >= limits.seconds) || (totalSeconds > 0 && now >= totalSeconds)) break;
            if (score[0] == 0 && events && thresholdsReached()) break;
            ++iterations;
            int id = decisions[(size_t) uniform(0, (int64_t) decisions.size() - 1)];
            auto candidateDecisions = current->decisions;
            candidateDecisions[id] = move(id, candidateDecisions[id]);
            auto candidate = std::make_unique<Evaluator>(opt, std::move(candidateDecisions));
            auto candidateScore = scoreOf(*candidate);
            if (stopped()) break;
            if (noWorse(candidateScore, limits.optimized)) {
                current = std::move(candidate);
                score = candidateScore;
            }
            if (!events) continue;
            opt.stats.get("nbIterations").i = iterations;
            opt.stats.get("runningTime").i = (int64_t) elapsed();
            if (tickEvery > 0 && iterations % tickEvery == 0) notify(4);
            now = elapsed();
            if (timeTick > 0 && now >= nextTick) { nextTick += timeTick; notify(3); }
            if (displayEvery > 0 && now >= nextDisplay) {
                nextDisplay += displayEvery;
                display();
                notify(2);
            }
        }
    }
};

int64_t iterationLimit(Attrs& attrs) { return std::max<int64_t>(0, attrs.i("iterationLimit")); }

void checkCanSolve(Optimizer& opt)
{
    if (opt.state == ST_RUNNING) fail(ERR_API, "The optimizer is already running");
    if (!opt.closed) fail(ERR_API, "The model must be closed before it is solved");
}

// Running from here until the scope ends, however it ends.
struct Running {
    Optimizer& opt;
    explicit Running(Optimizer& o) : opt(o)
    {
        opt.state = ST_RUNNING;
        opt.stopRequested = false;
        for (auto& n : opt.nodes) if (n.ext) n.ext->newCalls = 0;
    }
    ~Running() { opt.state = ST_STOPPED; }
};

} // namespace

} // namespace hx

using namespace hx;

HX_API void hx_solve(void* o)
{
    GUARD(Optimizer& opt = *optimizer(o);
          checkCanSolve(opt);
          Running running(opt);
          opt.stats.get("nbIterations").i = 0;
          opt.stats.get("runningTime").i = 0;
          Search search(opt, opt.constraints, true);
          int64_t totalIterations = iterationLimit(opt.params);
          double totalSeconds = (double) opt.params.i("timeLimit");
          std::ostringstream head;
          head << "Garlera stand-in search (plain random local search, one thread), seed " << opt.params.i("seed")
               << "\nModel: " << opt.nodes.size() << " expressions, " << search.decisions.size() << " decisions, "
               << opt.constraints.size() << " constraints, " << opt.objectives.size() << " objectives\n";
          writeLog(opt, head.str());
          int last = (int) opt.objectives.size() - 1;
          if (opt.phases.empty()) {
              search.notify(0);
              search.run({INT64_MAX, 0, last}, totalIterations, totalSeconds);
              search.notify(1);
          }
          for (size_t k = 0; k < opt.phases.size() && !search.stopped(); ++k) {
              Attrs& phase = opt.phases[k]->attrs;
              if (!phase.i("enabled")) continue;
              search.notify(0);
              writeLog(opt, "Phase " + std::to_string(k) + "\n");
              search.run({iterationLimit(phase), phase.i("timeLimit"), (int) phase.i("optimizedObjective")},
                         totalIterations, totalSeconds);
              search.notify(1);
          }
          for (auto& d : search.current->decisions) opt.solution.setDecision(d.first, d.second);
          opt.stats.get("nbIterations").i = search.iterations;
          opt.stats.get("runningTime").i = (int64_t) search.elapsed();
          std::ostringstream summary;
          summary << "Stopped after " << search.iterations << " iterations, " << (int64_t) search.elapsed() << "s: "
                  << (search.score[0] == 0 ? "feasible" : "infeasible");
          for (size_t k = 0; k < opt.objectives.size(); ++k)
              summary << ", obj" << k << " = " << search.current->get(opt.objectives[k].id).toString();
          writeLog(opt, summary.str() + "\n"););
}

HX_API void hx_stop(void* o) { GUARD(optimizer(o)->stopRequested = true;); }

// A deletion filter over short searches: a constraint stays a cause when the others can be
// satisfied without it; those left are the constraints that the last search violates.
HX_API void hx_compute_iis(void* o)
{
    GUARD(Optimizer& opt = *optimizer(o);
          checkCanSolve(opt);
          Running running(opt);
          opt.iisCauses.clear();
          int64_t iterations = std::min<int64_t>(iterationLimit(opt.params), 2000);
          auto infeasible = [&](const std::vector<int>& constraints) {
              Search search(opt, constraints, false);
              search.run({iterations, 0, -1}, iterations, 0);
              return search.score[0] > 0;
          };
          std::vector<int> causes = opt.constraints;
          if (!infeasible(causes)) return;
          for (size_t k = 0; k < causes.size();) {
              std::vector<int> without = causes;
              without.erase(without.begin() + k);
              if (infeasible(without)) causes = without;
              else ++k;
          }
          std::sort(causes.begin(), causes.end());
          opt.iisCauses = causes;);
}

HX_API int hx_iis_nb_causes(void* o) { return GUARD(return (int) optimizer(o)->iisCauses.size();); }

HX_API int hx_iis_cause(void* o, int k)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 if (k < 0 || k >= (int) opt->iisCauses.size()) fail(ERR_API, "Cause index " + std::to_string(k) + " out of range");
                 return opt->iisCauses[k];);
}

HX_API int hx_iis_to_string(void* o, char* s, int n)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 std::ostringstream out;
                 out << "Inconsistency: " << opt->iisCauses.size() << " causes";
                 for (int c : opt->iisCauses) out << "\n  " << opt->exprToString(c);
                 return outString(out.str(), s, n););
}

// ---------------------------------------------------------------- solution entry points

static Solution& sol(void* s)
{
    if (!s) fail(ERR_API, "Null solution");
    return *static_cast<Solution*>(s);
}

static Node& decision(Solution& s, int id, std::initializer_list<int> ops)
{
    Node& n = s.opt->node(id);
    if (s.opt->state == ST_RUNNING) fail(ERR_API, "The solution cannot be set while the optimizer is running");
    for (int op : ops) if (n.op == op) return n;
    fail(ERR_API, "Expression #" + std::to_string(id) + " is not a decision of the expected kind");
}

HX_API void* hx_best_solution(void* o) { return GUARD(return (void*) &optimizer(o)->solution;); }

HX_API int hx_solution_status(void* s)
{
    return GUARD(Solution& so = sol(s);
                 Evaluator& e = so.evaluate();
                 for (int c : so.opt->constraints) if (e.violation(c) > 0) return 1;
                 return 2;);
}

HX_API void hx_solution_clear(void* s) { GUARD(sol(s).clear();); }

HX_API bool hx_solution_is_violated(void* s, int id)
{
    return GUARD(Solution& so = sol(s);
                 const Val& v = so.value(id);
                 return so.opt->valueType(id) == T_BOOL && (v.undef() || v.num() == 0););
}

HX_API bool hx_solution_is_undefined(void* s, int id) { return GUARD(return sol(s).value(id).undef();); }

HX_API int64_t hx_solution_int_objective_bound(void* s, int pos)
{
    return GUARD(Optimizer* opt = sol(s).opt;
                 if (pos < 0 || pos >= (int) opt->objectives.size()) return (int64_t) 0;
                 return opt->objectives[pos].direction ? INT64_MAX : INT64_MIN;);
}

HX_API double hx_solution_double_objective_bound(void* s, int pos)
{
    return GUARD(Optimizer* opt = sol(s).opt;
                 if (pos < 0 || pos >= (int) opt->objectives.size()) return (double) NAN;
                 return opt->objectives[pos].direction ? (double) INFINITY : (double) -INFINITY;);
}

HX_API double hx_solution_objective_gap(void* s, int pos) { return GUARD(sol(s).opt->objective(pos); return (double) INFINITY;); }

static const Val& scalarValue(Solution& so, int id)
{
    const Val& v = so.value(id);
    int t = so.opt->valueType(id);
    if (t != T_BOOL && t != T_INT && t != T_DBL) fail(ERR_API, "Expression #" + std::to_string(id) + " is not numeric");
    return v;
}

HX_API int64_t hx_solution_int_value(void* s, int id)
{
    return GUARD(const Val& v = scalarValue(sol(s), id); return v.undef() ? 0 : v.t == T_DBL ? (int64_t) std::llround(v.d) : v.i;);
}

HX_API double hx_solution_double_value(void* s, int id)
{
    return GUARD(const Val& v = scalarValue(sol(s), id); return v.undef() ? NAN : v.num(););
}

HX_API HxInterval hx_solution_interval_value(void* s, int id)
{
    return GUARD(Solution& so = sol(s);
                 if (so.opt->valueType(id) != T_ITV) fail(ERR_API, "Expression #" + std::to_string(id) + " is not an interval");
                 const Val& v = so.value(id);
                 return v.t == T_ITV ? v.iv : HxInterval{0, -1};);
}

HX_API void* hx_solution_collection_value(void* s, int id)
{
    return GUARD(Solution& so = sol(s);
                 if (so.opt->valueType(id) != T_COLL) fail(ERR_API, "Expression #" + std::to_string(id) + " is not a collection");
                 int op = so.opt->node(id).op;
                 if (op == O_LIST || op == O_SET) return (void*) so.decisionCollection(id);
                 Val v = so.value(id);
                 if (v.t != T_COLL) { v.t = T_COLL; v.c = std::make_shared<CollObj>(); }
                 return so.keep(v););
}

HX_API void* hx_solution_array_value(void* s, int id)
{
    return GUARD(Solution& so = sol(s);
                 if (so.opt->valueType(id) != T_ARR) fail(ERR_API, "Expression #" + std::to_string(id) + " is not an array");
                 Val v = so.value(id);
                 if (v.t != T_ARR) { v.t = T_ARR; v.a = std::make_shared<ArrayObj>(); }
                 return so.keep(v););
}

static void setFloat(Solution& so, Node& n, int id, double value)
{
    if (!(value >= so.opt->node(n.operands[0]).constant.num() && value <= so.opt->node(n.operands[1]).constant.num()))
        fail(ERR_API, "Value " + fmtDouble(value) + " is outside the domain of the decision");
    so.setDecision(id, Val::Dbl(value));
}

HX_API void hx_solution_set_int_value(void* s, int id, int64_t value)
{
    GUARD(Solution& so = sol(s);
          Node& n = decision(so, id, {O_BOOL, O_INT, O_FLOAT});
          if (n.op == O_FLOAT) return setFloat(so, n, id, (double) value);
          int64_t lb = n.op == O_BOOL ? 0 : so.opt->node(n.operands[0]).constant.i;
          int64_t ub = n.op == O_BOOL ? 1 : so.opt->node(n.operands[1]).constant.i;
          if (value < lb || value > ub) fail(ERR_API, "Value " + std::to_string(value) + " is outside the domain of the decision");
          so.setDecision(id, Val::Int(value, n.op == O_BOOL)););
}

HX_API void hx_solution_set_double_value(void* s, int id, double value)
{
    GUARD(Solution& so = sol(s); setFloat(so, decision(so, id, {O_FLOAT}), id, value););
}

HX_API void hx_solution_set_interval_value(void* s, int id, HxInterval value)
{
    GUARD(Solution& so = sol(s);
          Node& n = decision(so, id, {O_INTERVAL, O_OPTINTERVAL});
          bool isVoid = value.start > value.end;
          if (isVoid && n.op == O_INTERVAL) fail(ERR_API, "A non-optional interval cannot be void");
          if (!isVoid && (value.start < so.opt->node(n.operands[0]).constant.i || value.end > so.opt->node(n.operands[1]).constant.i))
              fail(ERR_API, "Interval outside the domain of the decision");
          so.setDecision(id, Val::Itv(isVoid ? HxInterval{0, -1} : value)););
}

static void editCollection(void* s, int id, const int64_t* values, int nb, bool clear)
{
    Solution& so = sol(s);
    Node& n = decision(so, id, {O_LIST, O_SET});
    int64_t domain = so.opt->node(n.operands[0]).constant.i;
    if (nb < 0 || (nb > 0 && !values)) fail(ERR_API, "Invalid values");
    std::vector<int64_t> items = clear ? std::vector<int64_t>() : so.decisionCollection(id)->items;
    for (int k = 0; k < nb; ++k) {
        if (values[k] < 0 || values[k] >= domain)
            fail(ERR_API, "Value " + std::to_string(values[k]) + " is outside the domain [0, " + std::to_string(domain) + ")");
        if (std::find(items.begin(), items.end(), values[k]) != items.end()) {
            if (n.op == O_LIST) fail(ERR_API, "Value " + std::to_string(values[k]) + " is already in the list");
            continue;
        }
        items.push_back(values[k]);
    }
    Val v;
    v.t = T_COLL;
    v.c = std::make_shared<CollObj>();
    v.c->items = items;
    so.setDecision(id, v);
}

HX_API void hx_solution_collection_clear(void* s, int id) { GUARD(editCollection(s, id, nullptr, 0, true);); }
HX_API void hx_solution_collection_add(void* s, int id, int64_t v) { GUARD(editCollection(s, id, &v, 1, false);); }
HX_API void hx_solution_collection_add_all(void* s, int id, const int64_t* v, int nb) { GUARD(editCollection(s, id, v, nb, false);); }

// ---------------------------------------------------------------- intervals, collections, arrays

HX_API int hx_interval_to_string(HxInterval interval, char* s, int n)
{
    return GUARD(return outString(Val::Itv(interval).toString(), s, n););
}

static CollObj& coll(void* c)
{
    if (!c) fail(ERR_API, "Null collection");
    return *static_cast<CollObj*>(c);
}

static size_t at(int pos, size_t size)
{
    if (pos < 0 || (size_t) pos >= size)
        fail(ERR_API, "Position " + std::to_string(pos) + " out of range [0, " + std::to_string(size) + ")");
    return (size_t) pos;
}

HX_API int hx_collection_count(void* c) { return GUARD(return (int) coll(c).items.size();); }
HX_API int64_t hx_collection_get(void* c, int pos) { return GUARD(CollObj& x = coll(c); return x.items[at(pos, x.items.size())];); }
HX_API bool hx_collection_contains(void* c, int64_t v) { return GUARD(return coll(c).contains(v);); }

HX_API void hx_collection_copy(void* c, int64_t* out, int size)
{
    GUARD(CollObj& x = coll(c);
          if (size != (int) x.items.size()) fail(ERR_API, "The output size must equal the collection count");
          std::copy(x.items.begin(), x.items.end(), out););
}

HX_API int hx_collection_to_string(void* c, char* s, int n)
{
    return GUARD(Val v; v.t = T_COLL; v.c = std::shared_ptr<CollObj>(&coll(c), [](CollObj*) {}); return outString(v.toString(), s, n););
}

static ArrayObj& arr(void* a)
{
    if (!a) fail(ERR_API, "Null array");
    return *static_cast<ArrayObj*>(a);
}

static const Val& item(void* a, int pos, int type)
{
    ArrayObj& x = arr(a);
    const Val& v = x.items[at(pos, x.items.size())];
    if (!v.is(type) && !v.undef()) fail(ERR_API, "Array element " + std::to_string(pos) + " has another type");
    return v;
}

HX_API int hx_array_count(void* a) { return GUARD(return (int) arr(a).items.size();); }
HX_API int hx_array_type(void* a) { return GUARD(return arr(a).elemType();); }
HX_API int64_t hx_array_get_int(void* a, int pos) { return GUARD(return item(a, pos, T_INT).i;); }
HX_API double hx_array_get_double(void* a, int pos) { return GUARD(const Val& v = item(a, pos, T_DBL); return v.undef() ? NAN : v.num();); }
HX_API HxInterval hx_array_get_interval(void* a, int pos)
{
    return GUARD(const Val& v = item(a, pos, T_ITV); return v.undef() ? HxInterval{0, -1} : v.iv;);
}
HX_API void* hx_array_get_array(void* a, int pos)
{
    return GUARD(const Val& v = item(a, pos, T_ARR); if (v.undef()) fail(ERR_API, "Undefined array element"); return (void*) v.a.get(););
}
HX_API void* hx_array_get_collection(void* a, int pos)
{
    return GUARD(const Val& v = item(a, pos, T_COLL); if (v.undef()) fail(ERR_API, "Undefined array element"); return (void*) v.c.get(););
}
HX_API bool hx_array_is_undefined(void* a, int pos) { return GUARD(ArrayObj& x = arr(a); return x.items[at(pos, x.items.size())].undef();); }

template <class T>
static void copyArray(void* a, T* out, int size, bool asDouble)
{
    ArrayObj& x = arr(a);
    if (size != (int) x.items.size()) fail(ERR_API, "The output size must equal the array count");
    for (size_t k = 0; k < x.items.size(); ++k) {
        const Val& v = item(a, (int) k, asDouble ? T_DBL : T_INT);
        out[k] = asDouble ? (T) (v.undef() ? NAN : v.num()) : (T) v.i;
    }
}

HX_API void hx_array_copy_int(void* a, int64_t* out, int size) { GUARD(copyArray(a, out, size, false);); }
HX_API void hx_array_copy_double(void* a, double* out, int size) { GUARD(copyArray(a, out, size, true);); }
HX_API void hx_array_add_int(void* a, int64_t v) { GUARD(arr(a).items.push_back(Val::Int(v));); }
HX_API void hx_array_add_double(void* a, double v) { GUARD(Val d; d.t = T_DBL; d.d = v; arr(a).items.push_back(d);); }
HX_API void hx_array_add_interval(void* a, HxInterval v) { GUARD(arr(a).items.push_back(Val::Itv(v));); }
HX_API void hx_array_set_int(void* a, int pos, int64_t v) { GUARD(ArrayObj& x = arr(a); x.items[at(pos, x.items.size())] = Val::Int(v);); }
HX_API void hx_array_set_double(void* a, int pos, double v)
{
    GUARD(ArrayObj& x = arr(a); Val d; d.t = T_DBL; d.d = v; x.items[at(pos, x.items.size())] = d;);
}
HX_API void hx_array_set_interval(void* a, int pos, HxInterval v) { GUARD(ArrayObj& x = arr(a); x.items[at(pos, x.items.size())] = Val::Itv(v);); }
HX_API void hx_array_clear(void* a) { GUARD(arr(a).items.clear();); }

HX_API int hx_array_to_string(void* a, char* s, int n)
{
    return GUARD(Val v; v.t = T_ARR; v.a = std::shared_ptr<ArrayObj>(&arr(a), [](ArrayObj*) {}); return outString(v.toString(), s, n););
}
